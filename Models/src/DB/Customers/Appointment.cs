/*
 * Records a required appointment time and optional notes for one customer, linked through
 * CustomerId and listed in Customer.Appointments.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Customers
{
    public class Appointment : BaseModel<long>
    {
        public required DateTime AppointmentDateTime { get; set; }
        public string? Notes { get; set; }
        [ForeignKey(nameof(Customer))]
        public Guid CustomerId { get; set; }
        public Customer? Customer { get; set; }

    }
}
