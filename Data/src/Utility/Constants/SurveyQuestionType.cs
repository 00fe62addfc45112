/*
 * Survey question kinds; values start at 1, so 0 names none.
 */
namespace Data.Utility.Constants
{
    public enum SurveyQuestionType
    {
        Star = 1,
        Dropdown = 2,
        Radio = 3,
        Textarea = 4,
    }
}
