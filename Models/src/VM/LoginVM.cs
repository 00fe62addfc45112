/*
 * Holds two-factor settings: an optional key and one flag each for authenticator, email and SMS.
 * It also defines choice enums for authenticator kind and timeout modes, whose Display labels are
 * literal strings that match the member names.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Models.VM;

public class TwoFactorVM
{
    public string? Key { get; set; }
    public bool IsAuthenticatorEnabled { get; set; }
    public bool IsEmailEnabled { get; set; }
    public bool IsSMSEnabled { get; set; }
}

public enum AuthenticatorTypeEnum
{
    [Display(Name = "Google")]
    Google,
    [Display(Name = "Microsoft")]
    Microsoft,
    [Display(Name = "Authy")]
    Authy
}

public enum TimeoutTypeEnum
{
    [Display(Name = "Ask")]
    Ask,
    [Display(Name = "Custom")]
    Custom
}

public enum LogoutTimeoutTypeEnum
{
    [Display(Name = "Default")]
    Default,
    [Display(Name = "Custom")]
    Custom
}
