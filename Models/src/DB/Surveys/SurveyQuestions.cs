/*
 * Defines survey questions, whose answers are held as a single string, and per-tenant survey
 * settings for reminders.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Surveys
{
    public class SurveyQuestion : BaseModel<long>
    {
        [Column("QuestionType")]
        public int QuestionType { get; set; }
        public string Question { get; set; } = string.Empty;
        public string AnswersJSON { get; set; } = string.Empty;
        public long SurveyId { get; set; }
        public Survey Survey { get; set; } = null!;
    }

    /// <summary>
    /// Holds a tenant's reminder channel and repeat frequency, both stored in nvarchar(50) columns,
    /// plus initial and reminder send hours that each default to 5 when not set.
    /// </summary>
    public class SurveySettings : BaseModel<long>
    {
        [Column(TypeName = "nvarchar(50)")]
        public SurveyChannel ReminderChannel { get; set; }
        [Column(TypeName = "nvarchar(50)")]
        public ReminderFrequency RepeatFrequency { get; set; }
        public required Guid TenantId { get; set; }
        [ForeignKey(nameof(TenantId))]
        public Tenant Tenant { get; set; } = null!;
        [Required]
        public int InitialSendTimeHours { get; set; } = 5;
        [Required]
        public int ReminderSendTimeHours { get; set; } = 5;

    }
}
