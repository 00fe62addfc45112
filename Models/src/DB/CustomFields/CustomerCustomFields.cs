/*
 * Stores one customer's value for one custom field, joining a CustomFields definition to a
 * Customer through the Client navigation; the value is free text.
 */
using Models.DB.Clients;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.CustomFields
{
    public class CustomerCustomFields : BaseModel<long>
    {
        [ForeignKey(nameof(CustomFields))]
        public long CustomFieldsId { get; set; }
        public CustomFields? CustomFields { get; set; }
        public string? Value { get; set; }
        [ForeignKey(nameof(Client))]
        public Guid ClientId { get; set; }
        public Customer Client { get; set; }
    }
}
