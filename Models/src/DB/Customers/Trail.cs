/*
 * Records a timeline entry for a customer: title, integer type and status, comments, notes, an
 * optional date, and three optional user references. EF Core pairs ReferToId, ReferById and
 * ChangedById with their navigations by the name-plus-Id convention, so each of the three must
 * keep that naming.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Customers
{
    public class Trail : BaseModel<long>
    {
        [ForeignKey(nameof(Customer))]
        public required Guid CustomerId { get; set; }
        public Customer? Customer { get; set; }
        public string? Title { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public string? Comments { get; set; }
        public string? Notes { get; set; }
        public DateTime? Date { get; set; }
        public string? ReferToId { get; set; }
        public User? ReferTo { get; set; }
        public string? ReferById { get; set; }
        public User? ReferBy { get; set; }
        public string? ChangedById { get; set; }
        public User? ChangedBy { get; set; }
    }
}
