using Data.Services.Contract.Reports;
using Models;
using Models.VM;

namespace Data.Services.Contract
{
    /// <summary>
    /// Builds the entity report and the service provider report.
    /// </summary>
    public interface IEntityReportService : IReportsBaseService
    {
        Task<ResponseModel> GenerateReport(EntityReportVM request, string adminId, string UserId);
        Task<ResponseModel> GenerateReportServiceProvider(EntityReportVM request, string userId, string adminId, string timezone);
    }
}
