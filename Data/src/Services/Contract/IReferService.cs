/*
 * Declares referral KPIs, lookup by id, inbound and outbound counts, and group-based proceeding.
 */
using Models.Dto;
using Models.Dto.Clients;
using Models.Dto.User;

namespace Data.Services.Contract
{
    public interface IReferService
    {
        /// <summary>
        /// Both date bounds default to null, so omitting them leaves the range open.
        /// </summary>
        ReferralInboundKPIsDto GetInboundKPIs(string userId, DateTime? from = null, DateTime? to = null);
        ReferralOutboundKPIsDto GetOutboundKPIs(string userId, DateTime? from = null, DateTime? to = null);
        Task<InOutBoundDto> Get(long id);
        int CountOutBound(string userId);
        int CountInBound(string userId);
        /// <summary>
        /// Group id ties several referral entities together for one proceeding step.
        /// </summary>
        Task<List<ReferralEntityDetails>> GetReferByGroupIdForProceeding(Guid groupId);
        Task<bool> ReferralProceed(Guid groupId, string referToId);
    }
}
