/*
 * Computes referral KPIs for a user on either side of a referral, loads one referral with its
 * related rows, and moves a group's referral to Requested when the customer proceeds. Both KPI
 * methods pull the matching rows once through InRange and then count them in memory with
 * IsPending, AcceptedStatuses and Percent. Their rates therefore share one denominator, the total
 * in range.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Utility.Constants;
using Microsoft.EntityFrameworkCore;
using Models.DB;
using Models.Dto;
using Models.Dto.Clients;
using Models.Dto.User;

namespace Data.Services.Implementation
{
    /// <summary>
    /// Referrals: InOutBound rows sharing a GroupId, each one step from the referring user to a provider.
    /// </summary>
    public class ReferService : BaseService, IReferService
    {
        /// <summary>
        /// Statuses of a referral its provider has accepted: accepted and the outcome steps after it.
        /// </summary>
        private static readonly int[] AcceptedStatuses =
        [
            (int)BoundStatus.Accepted, (int)BoundStatus.Contacted, (int)BoundStatus.NonResponsiveCustomer, (int)BoundStatus.ServiceBooked,
            (int)BoundStatus.ServiceNotBooked, (int)BoundStatus.ServiceCompleted, (int)BoundStatus.ServiceNotCompleted
        ];

        /// <summary>
        /// Inbound means the user is the provider referred to. Example: 8 referrals in range, 3 in
        /// an accepted status, 1 Expired and 2 ServiceCompleted give AcceptanceRate 37.5,
        /// EscalatedReferrals 1 and ServiceCompletedPercentage 25.
        /// </summary>
        public ReferralInboundKPIsDto GetInboundKPIs(string userId, DateTime? from = null, DateTime? to = null)
        {
            // Materialised here so the several counts below do not each run their own query.
            var referrals = InRange(x => x.ReferToId == userId, from, to);
            var completed = referrals.Count(x => x.Status == (int)BoundStatus.ServiceCompleted);
            return new ReferralInboundKPIsDto
            {
                TotalCount = referrals.Count,
                PendingReferrals = referrals.Count(IsPending),
                AcceptanceRate = Percent(referrals.Count(x => AcceptedStatuses.Contains(x.Status)), referrals.Count),
                EscalatedReferrals = referrals.Count(x => x.Status == (int)BoundStatus.Expired),
                ServiceCompleted = completed,
                ServiceCompletedPercentage = Percent(completed, referrals.Count)
            };
        }

        public ReferralOutboundKPIsDto GetOutboundKPIs(string userId, DateTime? from = null, DateTime? to = null)
        {
            // Outbound means the user did the referring; the same range filter and rates apply.
            var referrals = InRange(x => x.ReferById == userId, from, to);
            var completed = referrals.Count(x => x.Status == (int)BoundStatus.ServiceCompleted);
            return new ReferralOutboundKPIsDto
            {
                TotalCount = referrals.Count,
                PendingReferrals = referrals.Count(IsPending),
                PendingConnection = referrals.Count(x => x.Status == (int)BoundStatus.Accepted),
                ServiceCompletedCount = completed,
                ServiceCompletedPercentage = Percent(completed, referrals.Count),
                // Accepted later than the first day, when the follow-up goes out.
                LateAcceptance = referrals.Count(x => x.AcceptanceDate != null && x.AcceptanceDate > x.Created_at.AddHours(24)),
                AcceptanceRate = Percent(referrals.Count(x => AcceptedStatuses.Contains(x.Status)), referrals.Count),
                EscalatedReferrals = referrals.Count(x => x.Status == (int)BoundStatus.Expired)
            };
        }

        public async Task<InOutBoundDto> Get(long id)
        {
            var refer = await UnitOfWork.InOutBound.GetQueryable(x => x.Id == id)
                .Include(x => x.Customer)
                .Include(x => x.ReferBy)
                .Include(x => x.ReferTo)
                .Include(x => x.ReferToAddress)
                .Include(x => x.AssignTo).ThenInclude(x => x!.Entity)
                .FirstOrDefaultAsync();
            // Null when no referral has this id.
            return refer == null ? null! : Mapper.Map<InOutBoundDto>(refer);
        }

        /// <summary>
        /// Counts over all time with no date range, unlike the KPI methods.
        /// </summary>
        public int CountOutBound(string userId) => UnitOfWork.InOutBound.GetQueryable(x => x.ReferById == userId).Count();

        public int CountInBound(string userId) => UnitOfWork.InOutBound.GetQueryable(x => x.ReferToId == userId).Count();

        /// <summary>
        /// The providers of the group, each with its user and materials; null when the group has no providers.
        /// </summary>
        public async Task<List<ReferralEntityDetails>> GetReferByGroupIdForProceeding(Guid groupId)
        {
            // Filters providers by whether any of their referrals is in the group, so a provider
            // with several rows in the group appears once.
            var providers = await UnitOfWork.UserEntity.GetQueryable(x => x.InOutBounds!.Any(i => i.GroupId == groupId))
                .Include(x => x.Entity)
                .Include(x => x.Materials)
                .ToListAsync();
            return providers.Count == 0 ? null! : Mapper.Map<List<ReferralEntityDetails>>(providers);
        }

        /// <summary>
        /// The customer proceeds with this provider of the group: its referral becomes a request.
        /// </summary>
        public async Task<bool> ReferralProceed(Guid groupId, string referToId)
        {
            var refer = await UnitOfWork.InOutBound.Get(x => x.GroupId == groupId && x.ReferToId == referToId);
            // False when no referral of the group goes to this provider.
            if (refer == null)
                return false;
            // Requested is one of the two statuses IsPending counts.
            refer.Status = (int)BoundStatus.Requested;
            refer.Updated_at = DateTime.UtcNow;
            return await UnitOfWork.SaveChangesAsync();
        }

        /// <summary>
        /// Both bounds are inclusive and a null bound leaves that side open; a set from with a null
        /// to takes everything created since from.
        /// </summary>
        private List<InOutBound> InRange(System.Linq.Expressions.Expression<Func<InOutBound, bool>> predicate, DateTime? from, DateTime? to) =>
            UnitOfWork.InOutBound.GetQueryable(predicate)
                .Where(x => (from == null || x.Created_at >= from) && (to == null || x.Created_at <= to))
                .ToList();

        private static bool IsPending(InOutBound refer) =>
            refer.Status == (int)BoundStatus.Pending || refer.Status == (int)BoundStatus.Requested;

        /// <summary>
        /// Returns 0 for an empty total instead of dividing by zero, and rounds to two decimals: 1
        /// of 3 gives 33.33.
        /// </summary>
        private static double Percent(int part, int total) => total == 0 ? 0 : Math.Round(part * 100.0 / total, 2);
    }
}
