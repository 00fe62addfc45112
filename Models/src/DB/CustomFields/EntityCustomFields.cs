/*
 * Stores an entity's value for one custom field; EntityId is a User id, and UserEntity reaches
 * these rows through its NetworkCustomFields collection.
 */
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.CustomFields
{
    public class EntityCustomFields:BaseModel<long>
    {
        [ForeignKey(nameof(CustomFields))]
        public long CustomFieldsId { get; set; }
        public CustomFields? CustomFields { get; set; }
        public string? Value { get; set; }
        [ForeignKey(nameof(Entity))]
        public required string EntityId { get; set; }
        public User? Entity { get; set; }
    }
}
