/*
 * Lists where a one-time code is sent and what it is for. Members number from 0, and each Display
 * label is the member's own identifier.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.Utility.Constants;

public enum OtpTargetType
{
    [Display(Name = nameof(Email))]
    Email,

    [Display(Name = nameof(PhoneNumber))]
    PhoneNumber,
}

public enum OtpType
{
    [Display(Name = nameof(EmailVerification))]
    EmailVerification,

    [Display(Name = nameof(PasswordReset))]
    PasswordReset,

    [Display(Name = nameof(TwoFactorAuth))]
    TwoFactorAuth,

    [Display(Name = nameof(MFAOTP))]
    MFAOTP,

    [Display(Name = nameof(PhoneVerification))]
    PhoneVerification
}
