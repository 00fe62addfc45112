/*
 * Declares role lookup by name or id, listing, existence check, add, update and delete, all scoped
 * by user id.
 */
using Models;
using Models.Dto.Roles;
using Models.VM;

namespace Data.Services.Contract
{
    public interface IRoleService
    {
        Task<RoleDto> GetByName(string name);
        /// <summary>
        /// Overloaded: this returns a name-only list, while the other returns a paged,
        /// timezone-aware search result.
        /// </summary>
        Task<List<RoleNameOnlyDto>> GetAll(string userId);
        /// <summary>
        /// Synchronous, unlike the other role calls.
        /// </summary>
        bool IsExist(string roleName, string userId);
        Task<bool> AddRole(RoleVM vm, string userId);
        Task<bool> UpdateRole(RoleVM vm, string userId);
        Task<bool> DeleteRole(string id, string userId);
        Task<RolesWithDisplayNameDto> GetRoleNameById(string id, string userId);
        Task<SearchPage<RoleSearchFilter>> GetAll(string userId, SearchPage<RoleSearchFilter> searchPage, string timezone);
    }
}
