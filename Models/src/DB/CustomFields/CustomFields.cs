/*
 * Defines a custom field by name, type text and target type, optionally owned by a user;
 * IsRequired starts false, and OrderNo defaults to -1 when not set.
 */
using Models.DB.Roles;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.CustomFields
{
    public class CustomFields : BaseModel<long>
    {
        public string? Name { get; set; }
        public string? Type { get; set; }
        public bool IsRequired { get; set; } = false;
        public bool Active { get; set; }
        public int TargetType { get; set; }
        [ForeignKey(nameof(User))]
        public string? UserId { get; set; }
        public User? User { get; set; }
        public int OrderNo { get; set; } = -1;
    }
}
