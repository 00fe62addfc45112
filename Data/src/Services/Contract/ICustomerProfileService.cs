using Data.Services.Contract.Reports;
using Models;
using Models.VM;

namespace Data.Services.Contract
{
    /// <summary>
    /// Builds the customer profile report.
    /// </summary>
    public interface ICustomerProfileService : IReportsBaseService
    {
        Task<ResponseModel> GenerateReport(CustomerProfileVM request, string UserIdOrParentId, string UserId);
    }
}
