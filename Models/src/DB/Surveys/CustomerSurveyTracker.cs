/*
 * Tracks survey reminders for a customer: interval in days, a channel enum stored in an
 * nvarchar(50) column, the next due time with offset, and an IsActive flag that starts true.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Surveys;

public class CustomerSurveyTracker : BaseModel<Guid>
{
    public Guid CustomerId { get; set; }
    public long InOutBoundId { get; set; }
    public Guid TenantId { get; set; }
    public int ReminderFrequencyDays { get; set; }
    [Column(TypeName = "nvarchar(50)")]
    public SurveyChannel ReminderChannel { get; set; }
    public DateTimeOffset NextReminderDueAt { get; set; }
    public bool IsActive { get; set; } = true;
}
