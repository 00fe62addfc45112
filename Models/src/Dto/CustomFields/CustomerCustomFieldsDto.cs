/*
 * A customer's custom field value, given by field id; the value may be null.
 */
using Models.DB.CustomFields;

namespace Models.Dto.CustomFields
{
    public class CustomerCustomFieldsDto : BaseModel<long>
    {
        public long CustomFieldsId { get; set; }
        public CustomFieldsDto? CustomFields { get; set; }
        public string? Value { get; set; }
    }
}
