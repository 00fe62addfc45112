/*
 * Extends the shared report contract with a service location report that takes a states JSON file
 * path.
 */
using Data.Services.Contract.Reports;
using Models;
using Models.VM;

namespace Data.Services.Contract
{
    public interface IServiceLocationService : IReportsBaseService
    {
        Task<ResponseModel> GenerateReport(ServiceLocationVM request, string adminId, string UserId, string statesJsonFilePath);
    }
}
