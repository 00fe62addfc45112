/*
 * Extends the shared report contract with a service category report scoped by tenant and user.
 */
using Data.Services.Contract.Reports;
using Models;
using Models.VM;

namespace Data.Services.Contract
{
    public interface IServiceCategoryService : IReportsBaseService
    {
        Task<ResponseModel> GenerateReport(ServiceCategoryVM request, Guid tenantId, string UserIdOrParentId, string UserId);
    }
}
