/*
 * Validates roles so a name must be non-blank and unique only among roles with the same UserId.
 * ValidateAsync throws on null arguments, collects errors from ValidateRoleName, and returns
 * Failed with those errors, or Success if there are none.
 */
namespace Data.Utility.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Identity;
    using Models.DB.Roles;

    public class UserRoleValidator : RoleValidator<Role>
    {
        private IdentityErrorDescriber Describer { get; set; } = new IdentityErrorDescriber();
        public UserRoleValidator() : base(null!)
        {
        }
        public override async Task<IdentityResult> ValidateAsync(RoleManager<Role> manager, Role role)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (role == null)
            {
                throw new ArgumentNullException("role");
            }
            var errors = new List<IdentityError>();
            await ValidateRoleName(manager, role, errors);
            if (errors.Count > 0)
            {
                return IdentityResult.Failed(errors.ToArray());
            }
            return IdentityResult.Success;
        }
        private async Task ValidateRoleName(RoleManager<Role> manager, Role role, ICollection<IdentityError> errors)
        {
            string roleName = await manager.GetRoleNameAsync(role);

            if (string.IsNullOrWhiteSpace(roleName))
            {
                errors.Add(Describer.InvalidRoleName(roleName));
            }
            else
            {
                var normalizedName = manager.NormalizeKey(roleName);
                // A role with the same normalized name and UserId is a duplicate only when its id
                // differs from this role's id, so re-validating an existing role on update does
                // not flag itself. This matches the unique (UserId, Name) index in
                // ApplicationRoleConfiguration.
                var owner = manager.Roles.FirstOrDefault(r => r.NormalizedName == normalizedName && r.UserId == role.UserId);
                if (owner != null && !string.Equals(await manager.GetRoleIdAsync(owner), await manager.GetRoleIdAsync(role)))
                {
                    errors.Add(Describer.DuplicateRoleName(roleName));
                }
            }
        }
    }
}
