/*
 * Carries sign-up form input for a new account: personal details, login credentials, contact phone
 * and an optional organization profile with an uploaded logo and coordinates. Data annotations
 * drive the model validation messages, while the C# required modifier separately forces code that
 * creates the object to set those members.
 */
using Microsoft.AspNetCore.Http;
using Models.Validation;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using Models.Utility.Constants;

namespace Models.VM
{
    public class RegisterVM
    {

        [Required(ErrorMessage = "Account Type is required")]
        public AccountType AccountType { get; set; }

        [Required(ErrorMessage = "First name is required")]
        [DataType(DataType.Text)]
        public required string FirstName { get; set; }

        [DataType(DataType.Text)]
        public string? LastName { get; set; }

        [Required(ErrorMessage = "Email is required")]
        [EmailAddress(ErrorMessage = "Please enter valid email")]
        public required string Email { get; set; }

        [Required(ErrorMessage = "Password is required")]
        public required string Password { get; set; }

        /// <summary>
        /// Compare checks that this value equals Password exactly, and a mismatch reports the shown
        /// error on ConfirmPassword.
        /// </summary>
        [Required(ErrorMessage = "Confirm Password is required")]
        [Compare("Password", ErrorMessage = "Password and Confirm Password is not match")]
        public required string ConfirmPassword { get; set; }

        [Required(ErrorMessage = "Phone no is required")]
        [DataType(DataType.PhoneNumber)]
        public required string Phone { get; set; }

        [Required(ErrorMessage = "Country code is required")]
        public required string CountryCode { get; set; }

        public string? JobTitle { get; set; }

        [DataType(DataType.Text)]
        public string? OrganizationName { get; set; }

        /// <summary>
        /// These enum properties are not nullable, so an omitted field binds as the enum's default
        /// value.
        /// </summary>
        public OrganizationIndustry OrganizationIndustry { get; set; }
        public string? CustomOrganizationIndustry { get; set; }

        public EmployeeRange NumberOfEmployees { get; set; }

        public ExpectedUserRange NumberOfUsers { get; set; }

        [DataType(DataType.PhoneNumber)]
        public string? OrganizationPhone { get; set; }

        public string? OrganizationCountryCode { get; set; }

        public string? OrganizationAddress { get; set; }

        public string? OrganizationCity { get; set; }

        public string? OrganizationState { get; set; }

        public string? OrganizationZipCode { get; set; }

        public string? OrganizationCountry { get; set; }

        public string? CompanyWebsite { get; set; }

        /// <summary>
        /// IFormFile means the logo arrives as a multipart form upload, so this model binds from
        /// form data rather than from a JSON body.
        /// </summary>
        public IFormFile? OrganizationLogo { get; set; }

        /// <summary>
        /// Coordinates stay as strings here, unlike the decimal coordinates in other models.
        /// </summary>
        public string? Latitude { get; set; }

        public string? Longitude { get; set; }

    }
}
