/*
 * Declares a paged team listing, engaged and declined KPI counts, and a simple user list.
 */
using Microsoft.AspNetCore.Identity;
using Models;
using Models.DB.Roles;
using Models.Dto;
using Models.DB.Users;

namespace Data.Services.Contract
{
    public interface ITeamService
    {
        /// <summary>
        /// Takes the user and role managers as arguments instead of owning them.
        /// </summary>
        Task<SearchPage<TeamSearchFilter>> GetAll(string userId, UserManager<User> userManager, RoleManager<Role> roleManager, SearchPage<TeamSearchFilter> searchPage);
        (int engaged, int decline) GetKPIs(Guid tenantId, string parentId);
        Task<List<UserListSimpleResponse>> GetUsersList(string userIdOrParentId);
    }
}
