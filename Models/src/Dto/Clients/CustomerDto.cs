/*
 * Customer transfer shape carrying identity, two phone slots, contact and language preferences,
 * consent flags, inquiry details and coordinates, plus a separate KPI summary type. Phone, country
 * code, email and the first address line must be set in initializers. DOB and InquiryDate are held
 * as strings. Latitude and longitude pass through setters that round them, so the stored values
 * never carry more than six decimal places.
 */
using Models.DB.Clients;
using Models.Dto.CustomFields;
using Models.Dto.User;
using Models.Utility;

namespace Models.Dto.Clients
{
    public class CustomerDto : BaseModel<Guid>
    {
        public string? ClientRefId { get; set; }
        public string? FirstName { get; set; }
        public string? MiddleName { get; set; }
        public string? LastName { get; set; }
        public string? DOB { get; set; }
        public int? Gender { get; set; }
        public required string Phone { get; set; }
        public required string CountryCode { get; set; }
        public string? Phone2 { get; set; }
        public string? CountryCode2 { get; set; }
        /// <summary>
        /// The combined phone forms are separate properties, and nothing here builds them from
        /// Phone and CountryCode.
        /// </summary>
        public string? PhoneWithCountryCode { get; set; }
        public string? PhoneWithCountryCode2 { get; set; }
        public required string Email { get; set; }
        public required string AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public int PreferredContact { get; set; }
        public int PreferredLanguage { get; set; }
        public bool PrivacyRegulation { get; set; }
        public bool CommunicationChannels { get; set; }
        public bool IPLogging { get; set; }
        public int ServiceInquiryInfo { get; set; }
        public string? ServiceInquiryInfoWebsite { get; set; }
        public string? InquiryDate { get; set; }
        public int? ServiceIndustry { get; set; }
        public string? ServiceIndustryName { get; set; }
        /// <summary>
        /// Specialty ids and names come as two separate arrays, and nothing here keeps their
        /// lengths in step.
        /// </summary>
        public int[]? ServiceSpecialty { get; set; }
        public string[]? ServiceSpecialtyName { get; set; }
        public string? InquiryDetails { get; set; }
        private decimal? latitude;
        /// <summary>
        /// Math.Round uses round-half-to-even by default, so 12.3456785 becomes 12.345678 and
        /// 12.3456775 also becomes 12.345678. Null passes through unchanged.
        /// </summary>
        public decimal? Latitude
        {
            get { return latitude; }
            set { latitude = value.HasValue ? Math.Round(value.Value, 6) : null; }
        }
        private decimal? longitude;
        public decimal? Longitude
        {
            get { return longitude; }
            set { longitude = value.HasValue ? Math.Round(value.Value, 6) : null; }
        }
        public bool IsReferred { get; set; }
        public string? CreatedById { get; set; }
        public UserMinimalDetails? CreatedBy { get; set; }
    }
    public class CustomerKPIsDto
    {
        public int ActiveCustomers { get; set; }
        /// <summary>
        /// The string KPI fields start as empty strings, so a fresh instance never exposes null for
        /// them.
        /// </summary>
        public string LeadSourceBreakdown { get; set; } = string.Empty;
        public int DissatisfiedCustomers { get; set; }
        public int NeutralCustomers { get; set; }
        public int SatisfiedCustomers { get; set; }
        public double AvgCustomerSatisfication { get; set; }
        public decimal LikelihoodRecommendReferral { get; set; }
        public string PreferredContactMethod { get; set; } = string.Empty;
        public string LanguagePreference { get; set; } = string.Empty;
        public decimal LikelihoodReturnProvider { get; set; }
        public double ProviderServiceSatisfication { get; set; }
    }
}
