/*
 * Bound referral statuses; values 1 through 12 match TrailStatus ReferralAccepted through
 * ReferralExpired by number.
 */
namespace Data.Utility.Constants
{
    public enum BoundStatus
    {
        Accepted = 1,
        Rejected = 2,
        Pending = 3,
        Cancelled = 4,
        Requested = 5,
        Contacted = 6, NonResponsiveCustomer = 7, ServiceBooked = 8,ServiceNotBooked = 9, ServiceCompleted = 10, ServiceNotCompleted = 11,
        Expired = 12,
    }
}
