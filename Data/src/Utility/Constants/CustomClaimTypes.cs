/*
 * String constants, each prefixed urn:, naming custom claim types for parent, owner, tenant,
 * locale formatting and notification preferences.
 */
namespace Data.Utility.Constants
{
    public static class CustomClaimTypes
    {
        /// <summary>
        /// Being const, these values compile into every caller, so changing one needs a rebuild of
        /// each assembly that uses it.
        /// </summary>
        public const string UserParentId = "urn:User-ParentId";
        public const string OwnerId = "urn:OwnerId";
        public const string ParentRoleName = "urn:ParentRoleName";
        public const string TenantId = "urn:TenantId";
        public const string Timezone = "urn:Timezone";
        public const string DateFormat = "urn:DateFormat";
        public const string TimeFormat = "urn:TimeFormat";
        public const string NotificationByEmail = "urn:NotificationByEmail";
        public const string NotificationByPhone = "urn:NotificationByPhone";
        public const string AlwaysUniqueId = "urn:AlwaysUniqueId";
    }
}
