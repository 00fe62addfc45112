/*
 * Stores one answered survey part for a CustomerSurvey: survey type, the list of question texts,
 * feedback text that defaults to empty, and an integer review score.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Surveys
{
    public class CustomerSurveyQuestion : BaseModel<long>
    {
        public int SurveyType { get; set; }
        public List<string> SurveyQuestions { get; set; } = new List<string>();
        public string Feedback { get; set; } = string.Empty;
        public int Reviews { get; set; }
        public long CustomerSurveyId { get; set; }
        public CustomerSurvey CustomerSurvey { get; set; } = null!;
    }
}
