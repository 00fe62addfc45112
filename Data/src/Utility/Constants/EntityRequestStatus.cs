/*
 * Entity request statuses; values start at 1, so an unset 0 matches no member.
 */
namespace Data.Utility.Constants
{
    public enum EntityRequestStatus
    {
        Active = 1,
        Rejected = 2,
        Pending = 3,
        Cancelled = 4,
        Added = 5,
        InProcess = 6,
    }
}
