using Models.Dto;
using Models.Utility.Constants;

namespace Models.VM
{
    /// <summary>
    /// The account page: the user's own fields, its MFA and logout settings and its organisation.
    /// </summary>
    public class ProfileVM
    {
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? JobTitle { get; set; }
        public string? Phone { get; set; }
        public string? CountryCode { get; set; }
        public string? Email { get; set; }
        public bool NotificationByEmail { get; set; }
        public bool NotificationByMobile { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>
        /// Is2FaEnabled and IsTwoFactorEnabled are separate flags, and nothing here keeps them
        /// equal.
        /// </summary>
        public bool Is2FaEnabled { get; set; }
        public bool IsAdmin2FaConfigured { get; set; }
        public bool IsTwoFactorEnabled { get; set; }
        public bool IsMfaDue { get; set; }
        /// <summary>
        /// The timeout settings are text here, while the request models carry them as ints.
        /// </summary>
        public string? MfaTimeoutType { get; set; }
        public string? MfaTimeout { get; set; }
        public string? MfaTimeoutHour { get; set; }
        public string? MfaTimeoutMinutes { get; set; }
        /// <summary>
        /// Plain DateTime? values carry no marked time zone.
        /// </summary>
        public DateTime? LastMfaVerifiedAt { get; set; }
        public DateTime? LastAccessAt { get; set; }
        public string? LogoutTimeoutType { get; set; }
        public string? LogoutTimeoutHour { get; set; }
        public string? LogoutTimeoutMinute { get; set; }
        public string? OrganizationName { get; set; }
        /// <summary>
        /// This defaults to HealthCare, since that member is 0.
        /// </summary>
        public OrganizationIndustry OrganizationIndustry { get; set; }
        public string? CustomOrganizationIndustry { get; set; }
        /// <summary>
        /// Both ranges default to 0, which names no member of either enum.
        /// </summary>
        public EmployeeRange OrganizationNoOfEmployees { get; set; }
        public ExpectedUserRange OrganizationNoOfExpectedUsers { get; set; }
        public string? OrganizationPhone { get; set; }
        public string? OrganizationCountryCode { get; set; }
        public string? OrganizationAddress { get; set; }
        public string? OrganizationCity { get; set; }
        public string? OrganizationState { get; set; }
        public string? OrganizationZipCode { get; set; }
        public string? OrganizationCountry { get; set; }
        public string? OrganizationWebsite { get; set; }
        /// <summary>
        /// Coordinates are text here, unlike the numeric fields elsewhere.
        /// </summary>
        public string? Latitude { get; set; }
        public string? Longitude { get; set; }
        public UserSocialLinksDto? UserSocialLinks { get; set; }
        public string? CurrentPassword { get; set; }
        public string? NewPassword { get; set; }
        public string? ConfirmNewPassword { get; set; }
    }
}
