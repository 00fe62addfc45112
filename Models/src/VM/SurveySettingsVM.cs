/*
 * Holds survey scheduling settings: hours before the first send and before the reminder, the
 * reminder channel and the repeat frequency, all required at construction.
 */
using Models.DB.Surveys;
using System.ComponentModel.DataAnnotations;

namespace Models.VM;

public class SurveySettingsVM
{
    public required long Id { get; set; }

    public required int InitialSendTimeHours { get; set; }

    public required int ReminderSendTimeHours { get; set; }

    public required SurveyChannel ReminderChannel { get; set; }

    public required ReminderFrequency RepeatFrequency { get; set; }
}
