/*
 * Declares specialty operations under a category: batch add and update, delete, tenant-wide delete
 * and lookups.
 */
using Models;
using Models.Dto.CategoriesSpeciality;
using Models.DB;
using Models.VM;

namespace Data.Services.Contract
{
    public interface ISpecialtyService
    {
        /// <summary>
        /// Takes an array, so a whole batch is added in one call.
        /// </summary>
        Task<bool> AddRange(SpecialtyVM[] specialties, int categoryId, string userId);
        Task<bool> UpdateRange(SpecialtyVM[] specialties, int categoryId, string userId);
        Task<bool> Delete(long id, int catId, string userId);
        /// <summary>
        /// Scoped by tenant Guid rather than user id, unlike the other calls.
        /// </summary>
        Task<bool> DeleteAll(int categoryId, Guid tenantId);
        Task<SpecialtyDto[]> GetAllByCategoryId(int categoryId, string userId);
        Task<SpecialtyDto> GetByName(int categoryId, string specialityName, string userId);
    }
}
