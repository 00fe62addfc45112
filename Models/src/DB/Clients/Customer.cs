/*
 * Defines the customer record, keyed by Guid. It holds name and date of birth, up to two phones
 * (each split into calling code and digits, plus a combined form), address and coordinates,
 * contact and language preferences, consent flags, inquiry details and referral source. It links
 * to a Category as the service industry and to EntitySpecialty rows as specialties. It also links
 * to users as owner and creator, and to one emergency contact and one survey, and it owns notes,
 * materials, visits, appointments, custom field values and trail entries.
 */
using Models.DB.CategoriesSpecialty;
using Models.DB.Customers;
using Models.DB.CustomFields;
using Models.DB.Surveys;
using Models.DB.Users;
using Models.Utility.Constants;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Clients
{

    public class Customer : BaseModel<Guid>
    {
        public string? ClientRefId { get; set; }
        
        [Required]
        public string FirstName { get; set; }
        public string? MiddleName { get; set; }
        [Required]
        public string LastName { get; set; }
        [Required]
        public DateTime DOB { get; set; }
        public int? Gender { get; set; }
        public required string Phone { get; set; }// phone with calling code, ex. +919999999999, only numbers, no brackets etc, only one +
        public required string CountryCode { get; set; } // country code with +, only with calling code, ex. +91
        public string? Phone2 { get; set; }
        public string? CountryCode2 { get; set; }
        public string? PhoneWithCountryCode { get; set; } // validate in our business logic, use PhoneWithCountryCode for operations
        public string? PhoneWithCountryCode2 { get; set; }
        public required string Email { get; set; }
        public required string AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }  // optional
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        /// <summary>
        /// The column type is declared as nvarchar(100); the language and referral enums below get
        /// the same declaration, and each has a separate nullable string column beside it.
        /// </summary>
        [Column(TypeName = "nvarchar(100)")]
        public PreferredContact? PreferredContact { get; set; }
        [Column(TypeName = "nvarchar(100)")]
        public string? PreferredContactString { get; set; }
        [Column(TypeName = "nvarchar(100)")]
        public PreferredLanguage? PreferredLanguage { get; set; }
        [Column(TypeName = "nvarchar(100)")]
        public string? PreferredLanguageString { get; set; }
        public bool PrivacyRegulation { get; set; }
        public bool CommunicationChannels { get; set; }
        public bool IPLogging { get; set; }
        public int ServiceInquiryInfo { get; set; }
        public string? ServiceInquiryInfoWebsite { get; set; }

        public DateTime? InquiryDate { get; set; } // accepts only date
        public int? ServiceIndustryId { get; set; } // service industry = Category
        /// <summary>
        /// The attribute names ServiceIndustryId as this navigation's key; because that key is
        /// nullable, the relationship is optional even though this property is not marked nullable.
        /// </summary>
        [ForeignKey(nameof(ServiceIndustryId))]
        public Category ServiceIndustry { get; set; }
        public ICollection<Models.DB.CategoriesSpecialty.EntitySpecialty>? ServiceSpecialty { get; set; } // one or multiple
        public string? InquiryDetails { get; set; }
        public bool IsReferred { get; set; }
        [Column(TypeName = "nvarchar(100)")]
        public ReferralSourceType? ReferralSource { get; set; }
        [Column(TypeName = "nvarchar(100)")]
        public string? ReferralSourceString { get; set; }
        public string? UserId { get; set; }
        public User? User { get; set; }
        public string? CreatedById { get; set; }
        public User? CreatedBy { get; set; }
        /// <summary>
        /// EmergencyContact and CustomerSurvey each hold the key back to this customer, so a
        /// customer row can exist without either of them.
        /// </summary>
        public EmergencyContact? EmergencyContact { get; set; }
        public CustomerSurvey? CustomerSurvey { get; set; }
        //Navigation properities
        public ICollection<InOutBound>? InOutBounds { get; set; }
        /// <summary>
        /// These collections are nullable and stay null until loaded or assigned, so code that
        /// walks them must check for null first.
        /// </summary>
        public ICollection<Notes>? Notes { get; set; }
        public ICollection<Materials>? Materials { get; set; }
        public ICollection<Visits>? Visits { get; set; }
        public ICollection<Appointment>? Appointments { get; set; }
        public ICollection<CustomerCustomFields>? CustomerCustomFields { get; set; }
        public ICollection<Trail>? Trails { get; set; }
    }
}
