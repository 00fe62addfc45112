/*
 * Referral path types, defined or driven, starting at 1.
 */
namespace Data.Utility.Constants
{
    public enum ReferralPathType
    {
        Defined = 1,
        Driven = 2,
    }
}
