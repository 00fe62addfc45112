/*
 * Definition of a custom field with a name, type, active flag, target type and order. IsRequired
 * defaults to false.
 */
using Models.DB.CustomFields;

namespace Models.Dto.CustomFields
{
    public class CustomFieldsDto : BaseModel<long>
    {
        public required string Name { get; set; }
        public required string Type { get; set; }
        public bool Active { get; set; }
        public int TargetType { get; set; }
        public int OrderNo { get; set; }
        public bool IsRequired { get; set; } = false;
    }
}
