/*
 * Location status, active or deleted, starting at 1.
 */
namespace Data.Utility.Constants
{
    public enum LocationStatus
    {
        Active = 1,
        Deleted = 2,
    }
}
