/*
 * Records a required visit time and optional notes for one customer, linked through CustomerId and
 * listed in Customer.Visits.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Customers
{
    public class Visits : BaseModel<long>
    {
        public required DateTime VisitDateTime { get; set; }
        public string? Notes { get; set; }
        [ForeignKey(nameof(Customer))]
        public Guid CustomerId { get; set; }
        public Customer? Customer { get; set; }
    }
}
