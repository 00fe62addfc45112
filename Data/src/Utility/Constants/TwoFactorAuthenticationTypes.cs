/*
 * Two-factor channels, email or phone, starting at 1.
 */
namespace Data.Utility.Constants
{
    public enum TwoFactorAuthenticationTypes
    {
        Email = 1,
        Phone = 2
    }
}
