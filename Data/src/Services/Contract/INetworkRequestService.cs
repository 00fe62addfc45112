/*
 * Extends the shared report contract with a network-request report taking the user id, role name,
 * timezone and an entity flag.
 */
using Data.Services.Contract.Reports;
using Models;
using Models.VM;

namespace Data.Services.Contract
{
    public interface INetworkRequestService : IReportsBaseService
    {
        Task<ResponseModel> GenerateReport(NetworkRequestsVM request, string userId, string roleName, string timezone, bool isEntity);
    }
}
