using Models.Dto.Dashboard;

namespace Data.Services.Contract
{
    public interface ICsvReportGenerator
    {
        /// <summary>
        /// Writes the chosen dashboard sections of the reports to one CSV, uploads it and returns its location.
        /// </summary>
        Task<string> GenerateAndUploadCsvReport(List<DashboardReport> reports, string cloudStoragePath, List<ReportTypes> reportTypes, string fileName, bool fromUser = false);

        /// <summary>
        /// Writes the rows' chosen columns under the headings to a CSV, uploads it as objectName and returns its location.
        /// </summary>
        Task<string> ExportToCsvFile<T>(IEnumerable<T> data, string filePath, string objectName, List<string>? columnHeadings = null, List<string>? reportColumns = null, bool includeHeader = true);
    }
}
