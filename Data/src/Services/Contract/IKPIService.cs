/*
 * Declares dashboard report generation, paged listing, renaming and deletion, each returning a
 * ResponseModel, plus recording a generated report file and emailing its completion.
 */
using Models;
using Models.Dto.Dashboard;

namespace Data.Services.Contract
{
    public interface IKPIService
    {
        /// <summary>
        /// Takes the user both as a Guid and as a string, alongside a user-or-parent id, an admin
        /// id and a tenant id.
        /// </summary>
        Task<ResponseModel> GenerateReport(GenerateReportDto req, Guid userId, string UserId, string UserIdOrParentId, string AdminId, Guid TenantId);
        /// <summary>
        /// With no paging arguments this asks for page 1 of 10 items, filterBy 0 and an empty
        /// search term.
        /// </summary>
        Task<ResponseModel> GetAllReports(Guid userId, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "");
        Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId);
        Task<ResponseModel> DeleteReport(Guid id, Guid userId);
        Task<bool> AddDashboardReportRecord(string filePath, List<ReportTypes> reportTypes, string title, Guid userIds);
        Task<bool> SendReportGenerationEmail(Guid userId, string baseFileName, List<string> reportTypes, string generatedAt);
    }
}
