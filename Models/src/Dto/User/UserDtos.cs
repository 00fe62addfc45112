using Models.Dto.CategoriesSpecialty;
using Models.VM;

namespace Models.Dto.User
{
    /// <summary>
    /// A user as other records show it: who wrote, sent or received something.
    /// </summary>
    public class UserBasicDetails
    {
        public string? Id { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public string? ProfileImage { get; set; }
    }

    /// <summary>
    /// This holds the id and names only, with no email or image, as nested in
    /// UserEntityBasicDetails.
    /// </summary>
    public class UserMinimalDetails
    {
        public string? Id { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
    }

    public class UserNameOnly
    {
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
    }

    /// <summary>
    /// A party of a referral; for an admin, FirstName carries the tenant's name.
    /// </summary>
    public class UserReferDto
    {
        public string? Id { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public CategoryDto? Category { get; set; }
    }

    /// <summary>
    /// An address of an entity; Index -1 marks the tenant's own address.
    /// </summary>
    public class EntityAddressDto
    {
        public long Id { get; set; }
        public int Index { get; set; }
        public string? AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        /// <summary>
        /// Coordinates are decimal here, float in OrganizationVM and text in ProfileVM, so
        /// converting between them can change values.
        /// </summary>
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        /// <summary>
        /// City, State and County are int ids that read 0 when not given.
        /// </summary>
        public int City { get; set; }
        public int State { get; set; }
        public int County { get; set; }
    }

    /// <summary>
    /// The address appears both as flat fields and in EntityAddresses, and nothing here keeps the
    /// two in step.
    /// </summary>
    public class UserEntityBasicDetails
    {
        public long Id { get; set; }
        /// <summary>
        /// EntityId is text while Id is a long, so the two are separate keys.
        /// </summary>
        public string? EntityId { get; set; }
        public UserMinimalDetails? Entity { get; set; }
        public UserMinimalDetails? CreatedBy { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public int EntityType { get; set; }
        public string? Created_at { get; set; }
        public EntityAddressDto[]? EntityAddresses { get; set; }
        public string? AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public int City { get; set; }
        public int State { get; set; }
        public int County { get; set; }
        public string[]? EntityServiceProviders { get; set; }
        public string? EntityLinkId { get; set; }
        /// <summary>
        /// This holds SPEntityAddressSpecialtyVM items, not bare ids.
        /// </summary>
        public SPEntityAddressSpecialtyVM[]? LinkEntityAddressesIds { get; set; }
        public string? ServiceProviderEntity { get; set; }
        public CategoryDto? Category { get; set; }
        public EntitySpecialtyDto[]? EntitySpecialties { get; set; }
        /// <summary>
        /// Rating can be fractional, while TotalRating is a whole number.
        /// </summary>
        public double Rating { get; set; }
        public int TotalRating { get; set; }
    }

    /// <summary>
    /// A provider of a referral group as the public referral page shows it.
    /// </summary>
    public class ReferralEntityDetails
    {
        public long Id { get; set; }
        public UserBasicDetails? Entity { get; set; }
        /// <summary>
        /// Materials is nullable, so a provider with no materials may come as null rather than [].
        /// </summary>
        public List<MaterialDto>? Materials { get; set; }
    }

    public class LocationDto { }
    public class UserEntityLocationDto { }
    public class Entity_SPMapDetails { }
    public class EntityMapDetails { }
    public class TrailReferUserDetail { }
    public class TrailReferUserEntityDetails { }
}
