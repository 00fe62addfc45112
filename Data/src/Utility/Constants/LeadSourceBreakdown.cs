/*
 * Lead source categories, numbered from 1 to 5.
 */
namespace Data.Utility.Constants
{
    public enum LeadSourceBreakdown {
        OnlineAd = 1,
        Referral = 2,
        DirectSearch = 3,
        SocialMedia = 4,
        Event = 5,
    }
}
