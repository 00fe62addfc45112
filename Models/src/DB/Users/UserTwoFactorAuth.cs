/*
 * Holds email and phone OTP codes with their enable flags and expiries. The initializers set each
 * expiry five minutes after construction in UTC; rows loaded from the database take their stored
 * values instead.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Users
{
    public class UserTwoFactorAuth : BaseModel<long>
    {
        public bool EmailEnable { get; set; }
        
        public string? EmailOTP { get; set; }
        public bool PhoneEnable { get; set; }
        public string? PhoneOTP { get; set; }

        public DateTime? EmailOTPExpiry { get; set; } = DateTime.UtcNow.AddMinutes(5); // Default expiry 5 minutes from now
        public DateTime? PhoneOTPExpiry { get; set; } = DateTime.UtcNow.AddMinutes(5); // Default expiry 5 minutes from now

    }
}
