/*
 * Carries a visit to record for a customer: its required date and time, optional notes and a
 * ReferId.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.VM
{
    public class VisitVM
    {
        public Guid CustomerId { get; set; }
        [Required(ErrorMessage = "Visit date time is required")]
        public DateTime VisitDateTime { get; set; }
        public string? Notes { get; set; }
        public long ReferId { get; set; }
    }
}
