/*
 * Defines survey reminder intervals, each valued by its day count, and the channels a survey uses.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.DB.Surveys;

public enum ReminderFrequency
{
    DontRepeat = 0,
    Everyday = 1,
    EveryThreeDays = 3,
    EverySevenDays = 7,
    EveryFourteenDays = 14
}

public enum SurveyChannel
{
    EmailAndSms,
    EmailOnly,
    
    SmsOnly
}
