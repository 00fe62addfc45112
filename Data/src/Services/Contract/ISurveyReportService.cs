/*
 * Extends the shared report contract with a survey report scoped by user and tenant.
 */
using Models;
using Data.Services.Contract.Reports;
using Models.VM;

namespace Data.Services.Contract
{
    public interface ISurveyReportService : IReportsBaseService
    {
        Task<ResponseModel> GenerateReport(SurveyReportVM request, string UserId, Guid tenantId);
    }
}
