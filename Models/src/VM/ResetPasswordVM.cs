/*
 * Carries a new password and its confirmation, which Compare must find equal, plus an optional
 * token sent with the reset.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.VM
{
    public class ResetPasswordVM
    {
        [Required(ErrorMessage = "Password field is required")]
        public required string Password { get; set; }
        [Required(ErrorMessage = "Confirm password field is required")]
        [Compare("Password", ErrorMessage = "Confirm password is not match")]
        public required string ConfirmPassword { get; set; }

        public string? Token { get; set; }

    }
}
