/*
 * Summarizes where an admin's entities are located within one tenant. A single query reads each
 * matching location row with its location name, city and state, plus the number of its entity's
 * referrals in the optional range. The ranking and the distinct counts then run in memory over
 * that list.
 */
using Data.Services.Contract;
using Database;
using Microsoft.EntityFrameworkCore;
using Models.Dto;

namespace Data.Services.Implementation
{
    public class EntityLocationService : IEntityLocationService
    {
        private readonly ApplicationDbContext context;

        public EntityLocationService(ApplicationDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The locations of the admin's entities in the tenant: the one whose entities had the most referrals
        /// in the range, and how many cities and states they cover.
        /// </summary>
        public async Task<EntityLocationsKPIsDto> GetKPIs(Guid tenantId, string adminId, DateTime? from, DateTime? to)
        {
            // Referrals are counted per entity, not per location. Two locations of the same entity
            // each carry that entity's full count.
            var locations = await context.EntityLocations
                .Where(x => x.TenantId == tenantId && x.UserEntity!.UserId == adminId)
                .Select(x => new
                {
                    x.Location,
                    x.City,
                    x.State,
                    Referrals = x.UserEntity!.InOutBounds!.Count(i => (from == null || i.Created_at >= from) && (to == null || i.Created_at <= to))
                })
                .ToListAsync();
            // Locations with no name, or with no referrals in range, are left out of the ranking,
            // so TopLocation is null when none had any. A null city or state counts as one
            // distinct value.
            return new EntityLocationsKPIsDto
            {
                TopLocation = locations.Where(x => x.Location != null && x.Referrals > 0)
                    .GroupBy(x => x.Location).OrderByDescending(g => g.Sum(x => x.Referrals)).Select(g => g.Key).FirstOrDefault(),
                TotalCities = locations.Select(x => x.City).Distinct().Count(),
                TotalStates = locations.Select(x => x.State).Distinct().Count()
            };
        }
    }
}
