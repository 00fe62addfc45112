namespace Models.Dto.Reports
{
    /// <summary>
    /// What every report carries beside its rows: its title, when it was generated and its type's name.
    /// </summary>
    public class BaseReport
    {
        public string? Title { get; set; }
        /// <summary>
        /// GeneratedAt is text, so it is kept exactly as given.
        /// </summary>
        public string? GeneratedAt { get; set; }
        /// <summary>
        /// This is a single string, unlike the list of the same name in GenerateReportDto.
        /// </summary>
        public string? ReportTypes { get; set; }
    }

    public class CustomerProfileReport : BaseReport
    {
        /// <summary>
        /// The row lists start empty, so a report with no rows serializes [] rather than null.
        /// </summary>
        public List<CustomerProfileDto> CustomerProfile { get; set; } = new();
    }

    public class EntityReport : BaseReport
    {
        /// <summary>
        /// Entity rows and provider rows share EntityReportDto but are kept in separate lists.
        /// </summary>
        public List<EntityReportDto> EtitiesReportData { get; set; } = new();
        public List<EntityReportDto> ServiceProviderData { get; set; } = new();
    }

    /// <summary>
    /// This adds no rows of its own and carries only the base fields.
    /// </summary>
    public class InOutBoundReferralReport : BaseReport
    {
    }

    /// <summary>
    /// Every field is text, so dates and choices arrive already formatted.
    /// </summary>
    public class CustomerProfileDto
    {
        public string? Name { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Address { get; set; }
        public string? Gender { get; set; }
        public string? PreferredLanguage { get; set; }
        public string? PreferredContact { get; set; }
        public string? Inquiry_Date { get; set; }
        public string? ServiceIndustry { get; set; }
        public string? ServiceSpecialty { get; set; }
        public string? InquiryDetails { get; set; }
        public string? Created_By { get; set; }
        public string? Created_At { get; set; }
        public string? ReferralSource { get; set; }
    }

    public class EntityReportDto
    {
        public string? Name { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Entity { get; set; }
        public string? Addressline1 { get; set; }
        /// <summary>
        /// This is one string here, while UserEntityBasicDetails holds the same data as an array.
        /// </summary>
        public string? EntityServiceProviders { get; set; }
        public string? Ratings { get; set; }
        public string? Category { get; set; }
        public string? CreatedBy { get; set; }
        public string? Created_At { get; set; }
        public string? EntitySpecialties { get; set; }
        public string? Status { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? County { get; set; }
        /// <summary>
        /// This is a non-null long, so it reads 0 when not set.
        /// </summary>
        public long ServiceProviderId { get; set; }
    }

    public class ServiceCategoryDto
    {
        public string? Name { get; set; }
        public string? Specialties { get; set; }
        public string? Created_at { get; set; }
        public string? Created_by { get; set; }
    }

    public class ServiceLocationDto
    {
        public string? City { get; set; }
        public string? State { get; set; }
        public string? County { get; set; }
        public string? Location { get; set; }
        public string? Created_at { get; set; }
        public string? Created_by { get; set; }
    }

    public class Service_ProviderRequestDto
    {
        public string? Name { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Address { get; set; }
        public string? Sender_name { get; set; }
        public string? Status { get; set; }
    }

    public class AssignedUserDTO { }
}
