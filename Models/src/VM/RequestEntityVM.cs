/*
 * Carries a request to add an entity with its addresses, category, specialties and links, checked
 * through data annotations. EntityTypeValidationAttribute checks FirstName against EntityType,
 * reading the whole model from the validation context. EntityModel names a linked entity, and
 * EntityRequestNotesVM carries the two note texts.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.VM
{
    public class RequestEntityVM
    {
        /// <summary>
        /// Whether this field is needed depends on EntityType, so the check lives in a custom
        /// attribute instead of Required.
        /// </summary>
        [EntityTypeValidation]
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        [Required(ErrorMessage = "Email is required")]
        [DataType(DataType.EmailAddress)]
        public string? Email { get; set; }
        [Required(ErrorMessage = "Address Line 1 is required")]
        public string? AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public int EntityType { get; set; }
        /// <summary>
        /// Range starting at 1 rejects the int default of 0, which Required alone cannot catch on a
        /// non-nullable int; City, State and County use the same pair.
        /// </summary>
        [Required(ErrorMessage = "Category is required")]
        [Range(1, int.MaxValue, ErrorMessage = "Category is required")]
        public int CategoryId { get; set; }
        [Required(ErrorMessage = "Specialty at least one is required")]
        public long[] SpecialtyIds { get; set; }

        [Required(ErrorMessage = "Phone is required")]
        [DataType(DataType.PhoneNumber)]
        public required string Phone { get; set; }
        [Required(ErrorMessage = "Country code is required")]
        public required string CountryCode { get; set; }
        [Required(ErrorMessage = "City is required")]
        [Range(1, int.MaxValue, ErrorMessage = "City is required")]
        public int City { get; set; }
        [Required(ErrorMessage = "State is required")]
        [Range(1, int.MaxValue, ErrorMessage = "State is required")]
        public int State { get; set; }
        [Required(ErrorMessage = "County is required")]
        [Range(1, int.MaxValue, ErrorMessage = "County is required")]
        public int County { get; set; }
        public string[] LinkEntitiesIds { get; set; }

        public UserAddressVM[] UserAddress { get; set; }
        public string? Photo { get; set; }
        public EntityModel? Entity { get; set; }
    }

    public class EntityModel
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
    }

    public class EntityRequestNotesVM
    {
        public string? Notes { get; set; }
        public string? RejectionNotes { get; set; }
    }

    public class EntityTypeValidationAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Casts the object being validated, so this attribute works only on RequestEntityVM,
            // and on any other type the cast throws InvalidCastException.
            var model = (RequestEntityVM)validationContext.ObjectInstance;

            // Perform custom validation logic based on the value of EntityType
            if (model.EntityType == 2 && string.IsNullOrWhiteSpace(model.FirstName))
            {
                // Type 2 reuses FirstName as the organization name, so only the message differs
                // from type 1.
                return new ValidationResult("Organization Name is required");
            }
            else if (model.EntityType == 1 && string.IsNullOrWhiteSpace(model.FirstName))
            {
                return new ValidationResult("First Name is required");
            }

            // Any other EntityType, or a FirstName that is not blank, passes.
            return ValidationResult.Success;
        }
    }


}
