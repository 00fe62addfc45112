/*
 * Referral direction, inbound or outbound, starting at 1.
 */
namespace Data.Utility.Constants
{
    public enum BoundType
    {
        InBound = 1,
        OutBound = 2,
    }
}
