/*
 * A required value for one custom field, with optional field details.
 */
namespace Models.Dto.CustomFields
{
    public class CustomFieldsValueDto
    {
        public long CustomFieldsId { get; set; }
        public CustomFieldsDto? CustomFields { get; set; }
        public required string Value { get; set; }
    }
}
