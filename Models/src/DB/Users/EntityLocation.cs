/*
 * Location of a user entity, given as an integer city, state and county plus free text. It has a
 * required tenant key and an optional creator key into User.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Users
{
    public class EntityLocation : BaseModel<long>
    {
        public int City { get; set; }
        public int State { get; set; }
        public int County { get; set; }
        public string? Location { get; set; }
        public long UserEntityId { get; set; }
        public UserEntity? UserEntity { get; set; }
        public string? CreatedById { get; set; }
        public User? CreatedBy { get; set; }
        public Guid TenantId { get; set; }
        public Tenant? Tenant { get; set; }
    }
}
