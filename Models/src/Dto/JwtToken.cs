/*
 * Bundles the values for a user's JWT: identity and role names, display formats, notification
 * flags, and the signing key, issuer, audience and lifetime in days. Every member except TenantId
 * is required at construction, so TenantId is the only one that can be left at Guid.Empty.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.Dto
{
    public class JwtToken
    {
        public required string UserId { get; set; }

        public required string UserEmail { get; set; }

        public required string UserName { get; set; }

        public required string ParentId { get; set; }

        public required string OwnerId { get; set; }


        public required string JwtKey { get; set; }

        public required int ExpiryDays { get; set; }

        public required string Issuer { get; set; }

        public required string Audience { get; set; }

        public required string RoleName { get; set; }

        public required string ParentRoleName { get; set; }
        public required string Timezone { get; set; }
        public required string DateFormat { get; set; }
        public required string TimeFormat { get; set; }
        public required bool NotificationByEmail { get; set; }
        public required bool NotificationByPhone { get; set; }
        public Guid TenantId { get; set; }

    }
}
