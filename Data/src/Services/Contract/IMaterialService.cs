/*
 * Declares materials owned either by an entity, keyed by a string id, or by a customer, keyed by a
 * Guid. Add and delete come in overloads that differ only by that owner key. Paged listings take
 * an API URL and timezone, and path lookups return null-capable strings.
 */
using Models;
using Models.Dto.User;
using Models.VM;

namespace Data.Services.Contract
{
    public interface IMaterialService
    {
        Task<bool> Add(MaterialVM vm, string entityId, string serverPath, string userId, string userName);
        Task<bool> Add(MaterialVM vm, Guid customerId, string serverPath, string userId, string userName);
        Task<string> Delete(long id, string entityId, string userId);
        Task<string> Delete(long id, Guid customerId, string userId);
        /// <summary>
        /// Only the customer listing takes an isAdmin flag; the entity listing has none.
        /// </summary>
        Task<SearchPage<int>> GetCustomerMaterials(Guid customerId, string userId, string apiUrl, string timezone, bool isAdmin, SearchPage<int> search);
        Task<SearchPage<int>> GetEntityMaterials(string entityId, string userId, string apiUrl, string timezone, SearchPage<int> search);
        /// <summary>
        /// Returns string?, so a missing material yields null rather than an exception at the
        /// signature level.
        /// </summary>
        Task<string?> GetEntityMaterialPathById(long materialId, string entityId, string userId);
        Task<string?> GetCustomerMaterialPathById(long materialId, Guid customerId, string userId);
    }
}
