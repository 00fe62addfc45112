/*
 * OTP validation kinds; only UserEntity exists, as 1.
 */
namespace Data.Utility.Constants
{
    public enum OTPValidationTypes
    {
        UserEntity = 1,
    }
}
