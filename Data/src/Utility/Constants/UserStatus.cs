/*
 * User statuses; values start at 1, so 0 names none.
 */
namespace Data.Utility.Constants
{
    public enum UserStatus
    {
        Active = 1,
        Inactive = 2,
        Cancelled = 3,
        Pending = 4,
        Deleted = 5
    }
}
