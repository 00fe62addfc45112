/*
 * Survey kinds, numbered 1 and 2.
 */
namespace Data.Utility.Constants
{
    public enum SurveyType
    {
        RMTSurvey = 1,
        ServiceProviderSurvey = 2,
    }
}
