/*
 * Carries the referral KPI figures: counts as int, and rates as double percentages from 0 to 100
 * rounded to two decimals, which are 0 when there are no referrals.
 */
namespace Models.Dto.Clients
{
    public class ReferralInboundKPIsDto
    {
        public int TotalCount { get; set; }
        public int PendingReferrals { get; set; }
        public double AcceptanceRate { get; set; }
        public int EscalatedReferrals { get; set; }
        public double ServiceCompletedPercentage { get; set; }
        public int ServiceCompleted { get; set; }
    }

    public class ReferralOutboundKPIsDto
    {
        public int TotalCount { get; set; }
        public int PendingReferrals { get; set; }
        public int PendingConnection { get; set; }
        public double ServiceCompletedPercentage { get; set; }
        public int ServiceCompletedCount { get; set; }
        /// <summary>
        /// Referrals accepted more than 24 hours after they were created.
        /// </summary>
        public int LateAcceptance { get; set; }
        public double AcceptanceRate { get; set; }
        public int EscalatedReferrals { get; set; }
    }
}
