using Data.Utility.Constants;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;

namespace TallaNo.Controllers
{
    /// <summary>
    /// Base of the API controllers: the caller's identity as its token's claims carry it.
    /// </summary>
    [ApiController]
    public class BaseController : ControllerBase
    {
        protected string UserId => Claim(ClaimTypes.NameIdentifier);

        /// <summary>
        /// The parent account's id, or the caller's own when it has no parent.
        /// </summary>
        protected string UserIdOrParentId
        {
            get
            {
                var parentId = Claim(CustomClaimTypes.UserParentId);
                return string.IsNullOrEmpty(parentId) ? UserId : parentId;
            }
        }

        protected string AdminId => Claim(CustomClaimTypes.OwnerId);

        protected Guid TenantId => Guid.TryParse(Claim(CustomClaimTypes.TenantId), out var tenantId) ? tenantId : Guid.Empty;

        protected string Timezone => Claim(CustomClaimTypes.Timezone);

        protected string RoleName => Claim(ClaimTypes.Role);

        protected string ParentRoleName => Claim(CustomClaimTypes.ParentRoleName);

        private string Claim(string type) => User.FindFirst(type)?.Value ?? "";
    }
}
