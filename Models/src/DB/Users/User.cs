/*
 * Extends the Identity user, which has a string key, with profile data, notification choices,
 * approval and status codes, account type, MFA and logout timeout settings, and authenticator
 * data. It also links to a tenant, a two-factor OTP record, a cover image, social links and
 * settings, and it lists the user's customers, locations and entities.
 */
using Microsoft.AspNetCore.Identity;
using Models.DB.Clients;
using Models.DB.Roles;
using Models.Utility.Constants;
using Models.VM;
using System.ComponentModel.DataAnnotations.Schema;
namespace Models.DB.Users
{
    public class User : IdentityUser
    {
        /// <summary>
        /// Defaults to an empty string, so FirstName is never null on a new instance, unlike
        /// LastName.
        /// </summary>
        public string FirstName { get; set; } = "";
        public string? LastName { get; set; }
        public string? CountryCode { get; set; }

        public bool NotificationByEmail { get; set; } = false;
        public bool NotificationByMobile { get; set; } = false;

        public int SuperAdminApprovalStatus { get; set; }
        
        public int Status { get; set; }
        
        public string? ProfileImage { get; set; }
        public string? ProfileImagePath { get; set; }
        public bool ProfileCompleted { get; set; }



        // pass recovery and mfa
        public bool IsAdmin2FaConfigured { get; set; } = false;
        public bool Is2FaEnabled { get; set; } =false;
        public string? JobTitle { get; set; }
        /// <summary>
        /// The timeout fields below are stored as strings, so they must be parsed before any
        /// arithmetic.
        /// </summary>
        public AccountType AccountType { get; set; }

        // mfa session
        public TimeoutTypeEnum MfaTimeoutType { get; set; }
        public string? MfaTimeout { get; set; } // never hours custom
        public string? MfaTimeoutHour { get; set; } // never hours custom
        public string? MfaTimeoutMinutes { get; set; } // never hours custom

        // login session
        public DateTime? LastMfaVerifiedAt { get; set; }
        public DateTime? LastAccessAt { get; set; }
        public DateTime? LastSessionResetDate { get; set; }

        // forces logout
        public LogoutTimeoutTypeEnum LogoutTimeoutType { get; set; }
        public string? LogoutTimeoutHour { get; set; } // 1-99
        public string? LogoutTimeoutMinute { get; set; } // 0–59


        /// <summary>
        /// This is a separate column from Is2FaEnabled and from IdentityUser's TwoFactorEnabled;
        /// the three are stored independently.
        /// </summary>
        public bool IsTwoFactorEnabled { get; set; } = false;
        public AuthenticatorTypeEnum AuthenticatorType { get; set; }
        public string? AuthenticatorKey { get; set; }

        /// <summary>
        /// The attribute ties this nullable key to UserTwoFactorAuth, so a user may have no OTP
        /// record.
        /// </summary>
        [ForeignKey(nameof(UserTwoFactorAuth))]
        public long? UserTwoFactorAuthId { get; set; }
        /// <summary>
        /// ParentId and AdminId are plain strings with no navigation or ForeignKey attribute here.
        /// </summary>
        public string? ParentId { get; set; }
        public string? AdminId { get; set; }
        public UserTwoFactorAuth? UserTwoFactorAuth { get; set; }
        //one to one
        [ForeignKey("CoverImages")]
        public int? CoverImagesId { get; set; }
        public CoverImages? CoverImages { get; set; }
        /// <summary>
        /// UserSocialLinks holds the UserId key, so it is the dependent side of this one-to-one.
        /// </summary>
        public UserSocialLinks? UserSocialLinks { get; set; }
        public Settings? Settings { get; set; }
        [ForeignKey("Tenant")]
        public Guid? TenantId { get; set; }
        public Tenant? Tenant { get; set; }

        public ICollection<Customer>? Clients { get; set; }

        public ICollection<Location>? Location { get; set; }

        public ICollection<UserEntity>? UserEntities { get; set; }
    }
}
