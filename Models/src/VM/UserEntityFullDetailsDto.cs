/*
 * Gathers a full profile view of a user entity: contact and address data, ratings, inbound and
 * outbound totals, category, specialties, linked entities, extra addresses and public and private
 * notes. The constructor gives LastName and both lists non-null starting values. The coordinate
 * setters round on the way in, so stored values never carry more than six decimal places.
 * LinkEntityDetailsDto describes each linked entity with its category and specialties.
 */
using Models.Dto.CategoriesSpecialty;
using System.ComponentModel.DataAnnotations;
using Models.Dto.User;

namespace Models.VM
{
    public class UserEntityFullDetailsDto
    {
        /// <summary>
        /// Backing fields for the rounding setters; assigning them directly inside the class would
        /// skip the rounding.
        /// </summary>
        private decimal? latitude;
        private decimal? longitude;

        public UserEntityFullDetailsDto()
        {
            // Object initializers run after this constructor, so callers can still replace these
            // values, including with null.
            LastName = string.Empty;
            EntityAddresses = [];
            LinkEntities = [];
        }

        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public string? AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public double Rating { get; set; }
        public double TotalRating { get; set; }
        public string? Phone { get; set; }
        public string? CountryCode { get; set; }
        public string? ProfileImageUrl { get; set; }
        public string? ProfileImage { get; set; }
        public decimal? Latitude
        {
            get => latitude;
            // decimal.Round uses banker's rounding, so 12.3456785 becomes 12.345678 and 12.3456775
            // also becomes 12.345678, while null stays null.
            set => latitude = value.HasValue ? decimal.Round(value.Value, 6) : null;
        }
        public decimal? Longitude
        {
            get => longitude;
            set => longitude = value.HasValue ? decimal.Round(value.Value, 6) : null;
        }
        public int TotalInBound { get; set; }
        public int TotalOutBound { get; set; }
        public int City { get; set; }
        public int State { get; set; }
        public int County { get; set; }
        public int EntityType { get; set; }
        public string? UserId { get; set; }
        public string? EntityId { get; set; }
        public DateTime Created_at { get; set; }
        public string? CreatedById { get; set; }
        public UserMinimalDetails? CreatedBy { get; set; }
        public required string NetworkId { get; set; }
        public CategoriesVM? Categories { get; set; }

        public List<EntityAddressDto> EntityAddresses { get; set; }
        public string? EntityLinkId { get; set; }
        public int LinkEntitiesCount { get; set; }
        public string[]? LinkEntitiesName { get; set; }
        public List<LinkEntityDetailsDto> LinkEntities { get; set; }
        public ICollection<EntitySpecialtyDto>? EntitySpecialties { get; set; }
        public IEnumerable<NotesVM>? PublicNotes { get; set; }
        public IEnumerable<NotesVM>? PrivateNotes { get; set; }
    }

    public class LinkEntityDetailsDto
    {
        public LinkEntityDetailsDto()
        { }

        public string? Id { get; set; }
        public string? Name { get; set; }
        public CategoriesVM? Category { get; set; }
        public EntitySpecialtyDto[]? Specialties { get; set; }
    }
}
