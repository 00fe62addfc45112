/*
 * Survey report whose rows hold the customer name, provider, review text and creation time as
 * strings, each starting empty. The list of rows also starts empty.
 */
using Models.Dto.Reports;

namespace Models.Dto.Reports
{
    public class SurveyReport : BaseReport
    {
        public List<SurveyReportDto> SurveyReportData { get; set; } = new List<SurveyReportDto>();
    }
    public class SurveyReportDto
    {
        public string CustomerName { get; set; } = string.Empty;
        public string Provider { get; set; } = string.Empty;
        public string Reviews { get; set; } = string.Empty;
        public string Created_at { get; set; } = string.Empty;
    }
}
