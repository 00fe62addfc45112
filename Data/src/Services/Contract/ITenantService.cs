/*
 * Declares updating a tenant and fetching one by Guid.
 */
using Models.DB.Users;
using Microsoft.EntityFrameworkCore;

namespace Data.Services.Contract
{
    public interface ITenantService
    {
        Task<Guid> Update(Tenant model);
        /// <summary>
        /// Returns null-capable, so a missing tenant yields null.
        /// </summary>
        Task<Tenant?> Get(Guid id);
    }
}
