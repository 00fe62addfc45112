/*
 * Sorts ASP.NET Identity errors into the email, current-password and password lists of a
 * ValidationModel by matching each error's Code.
 */
using Microsoft.AspNetCore.Identity;
using Models.Validation;

namespace Data.Utility.Constants
{
    public static class CustomValidationModelBinding
    {
        /// <summary>
        /// Binding the given errors to user state model
        /// </summary>
        /// <param name="result">The error result</param>
        public static ValidationModel IdentityValidationModelBinding(IdentityResult result)
        {
            var validationModel = new ValidationModel();
            foreach (var error in result.Errors)
            {
                // Codes containing Email go to Email. The exact code PasswordMismatch is tested
                // before the broader Password match, so it lands in CurrentPassword and not in
                // Password. Codes that match neither are dropped.
                if (error.Code.Contains("Email"))
                {
                    validationModel.Email.Add(error.Description);
                }
                else if (error.Code.Equals("PasswordMismatch"))
                {
                    validationModel.CurrentPassword.Add(error.Description);
                }
                else if (error.Code.Contains("Password"))
                {
                    validationModel.Password.Add(error.Description);
                }
            }
            return validationModel;
        }
    }
}
