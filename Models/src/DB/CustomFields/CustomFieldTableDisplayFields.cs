/*
 * Records, per user, a column's display order and active flag for a target type; ColumnId has no
 * navigation, and IsActive starts false.
 */
using Models.DB.Users;

using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.CustomFields
{
    public class CustomFieldTableDisplayFields : BaseModel<long>
    {
        public long ColumnId { get; set; }
        public int OrderNo { get; set; }
        public bool IsActive { get; set; } = false;
        public int TargetType { get; set; }
        [ForeignKey(nameof(Parent))]
        public required string ParentId { get; set; }
        public User? Parent { get; set; }
    }
}
