/*
 * Contract for the location figures of an admin's entities within one tenant.
 */
using Models.Dto;

namespace Data.Services.Contract
{
    public interface IEntityLocationService
    {
        Task<EntityLocationsKPIsDto> GetKPIs(Guid tenantId, string adminId, DateTime? from, DateTime? to);
    }
}
