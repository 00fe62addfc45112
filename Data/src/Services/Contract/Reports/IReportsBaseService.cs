/*
 * Declares the report calls shared by all report services: paged listing by report type, renaming,
 * deletion and recording a generated file.
 */
using Database;
using Models;
using Models.Dto.Dashboard;

namespace Data.Services.Contract.Reports
{
    public interface IReportsBaseService
    {
        /// <summary>
        /// With only user and type given, this asks for page 1 of 10 items, filterBy 0 and an empty
        /// search term.
        /// </summary>
        Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "");
        Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId);
        Task<ResponseModel> DeleteReport(Guid id, Guid userId);
        /// <summary>
        /// The caller passes the database context, so the record joins the caller's context.
        /// </summary>
        Task<bool> AddReportRecord(string filePath, string columns, string reportType, string title, Guid userId, ApplicationDbContext dbContext);
    }
}
