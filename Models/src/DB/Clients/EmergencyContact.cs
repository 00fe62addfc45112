/*
 * Stores an optional emergency contact for a customer; every field is nullable except ClientId,
 * which links the row to its Customer.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Clients
{
    public class EmergencyContact : BaseModel<int>
    {
        public string? FullName { get; set; }
        public string? Phone { get; set; }
        public string? CountryCode { get; set; }
        public int? RelationshipWithInsured { get; set; }
        /// <summary>
        /// The string must match the navigation name Client, so renaming that property breaks this
        /// mapping.
        /// </summary>
        [ForeignKey("Client")]
        public Guid ClientId { get; set; }
        public Customer Client { get; set; }
    }
}
