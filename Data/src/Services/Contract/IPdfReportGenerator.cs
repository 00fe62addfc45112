/*
 * Declares PDF output: dashboard reports uploaded to a cloud path, and a generic export of any row
 * type with headings, columns and a title.
 */
using Models.Dto.Dashboard;

namespace Data.Services.Contract
{
    public interface IPdfReportGenerator
    {
        Task<string> GenerateAndUploadPdfReport(List<DashboardReport> reports, string cloudStoragePath, List<ReportTypes> reportTypes, string fileName, string userId);
        /// <summary>
        /// Generic over the row type, so one method serves every report shape.
        /// </summary>
        Task<string> ExportToPdf<T>(IEnumerable<T> data, string filePath, string fileName, List<string> columnHeadings,
            List<string> reportColumns, string reportTitle);
    }
}
