/*
 * Same shape as the customer form: a field id, optional field details and a nullable value.
 */
using Models.DB.CustomFields;

namespace Models.Dto.CustomFields
{
    public class NetworkCustomFieldsDto : BaseModel<long>
    {
        public long CustomFieldsId { get; set; }
        public CustomFieldsDto? CustomFields { get; set; }
        public string? Value { get; set; }
    }
}
