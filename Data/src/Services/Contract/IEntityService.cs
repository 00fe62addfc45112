/*
 * Declares entity operations: KPI summaries filtered by admin and an optional date range, with a
 * synchronous variant and an async map variant, plus a per-user entity id lookup, an existence
 * check, a count and a profile update.
 */
using Models.Dto;
using Models.VM;

namespace Data.Services.Contract
{
    public interface IEntityService
    {
        EntityKPIsDto GetKPIs(int entityType, string adminId, DateTime? fromDate = null, DateTime? toDate = null);
        Task<EntityMapKPIsVM> GetMapKPIs(string adminId, DateTime? from = null, DateTime? to = null);
        /// <summary>
        /// Returns null-capable long, so callers must handle the no-match case separately from a
        /// valid id.
        /// </summary>
        long? GetUserEntityId(string entityId, string userId);
        bool IsExistEntity(string entityId, string userId);
        int Count(string userId);
        Task<bool> UpdateProfile(ProfileVM vm, string entityId);
    }
}
