/*
 * Address of a required user entity, with integer city, state, county and index values, a required
 * first line and optional coordinates. Its specialties link through EntityAddressSpecialty join
 * rows.
 */
using Models.DB.CategoriesSpecialty;

namespace Models.DB.Users
{
    public class EntityAddress : BaseModel<long>
    {
        public int City { get; set; }
        public int State { get; set; }
        public int County { get; set; }
        public int Index { get; set; }
        public required string AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public long UserEntityId { get; set; }
        public UserEntity? UserEntity { get; set; }
        public ICollection<EntityAddressSpecialty>? EntityAddressSpecialties { get; set; }
    }
}
