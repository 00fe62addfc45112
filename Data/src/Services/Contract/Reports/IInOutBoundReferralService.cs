/*
 * Extends the shared report contract with separate inbound and outbound referral reports, both
 * timezone-aware.
 */
using Models;
using Models.VM.Reports;

namespace Data.Services.Contract.Reports
{
    public interface IInOutBoundReferralService : IReportsBaseService
    {
        Task<ResponseModel> GenerateInboundReport(InOutBoundReferralsVM request, string userId, string adminId, string timezone);
        Task<ResponseModel> GenerateOutboundReport(InOutBoundReferralsVM request, string userId, string adminId, string timezone);
    }
}
