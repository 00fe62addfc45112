namespace Models.Dto.Surveys
{
    public class CustomerSurveyDto
    {
        public string? CustomerName { get; set; }
        public string? Provider { get; set; }
        public List<SurveyDto> Surveys { get; set; } = new();
        public string? Created_at { get; set; }
    }

    public class SurveyDto
    {
        /// <summary>
        /// Reviews is an int, so a missing value reads as 0.
        /// </summary>
        public int Reviews { get; set; }
    }
}
