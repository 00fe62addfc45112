/*
 * Stores a custom field value against any target, located by the TargetType and TargetId pair,
 * since TargetId has no navigation.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.CustomFields
{
    public class GenericCustomField : BaseModel<long>
    {
        public int TargetType { get; set; }        
        public string? TargetId { get; set; }        
        [ForeignKey(nameof(CustomFields))]
        public long CustomFieldsId { get; set; }
        public CustomFields? CustomFields { get; set; }
        public string? Value { get; set; }
    }
}
