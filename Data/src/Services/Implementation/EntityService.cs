/*
 * Answers an admin's questions about its UserEntity rows. It gives status counts for one entity
 * type and map figures for active entities. It also looks up the link between one entity and one
 * admin, and updates an entity's profile on every link it has. Reads go through the unit of work's
 * UserEntity repository. UpdateProfile changes tracked rows and writes them with one save.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Utility.Constants;
using Microsoft.EntityFrameworkCore;
using Models.Dto;
using Models.VM;

namespace Data.Services.Implementation
{
    /// <summary>
    /// The partner entities and service providers an admin keeps (its UserEntity rows).
    /// </summary>
    public class EntityService : BaseService, IEntityService
    {
        /// <summary>
        /// Loads only the linked users' status codes, then counts the three known statuses in
        /// memory. Any other status is loaded but counted in none of the three.
        /// </summary>
        public EntityKPIsDto GetKPIs(int entityType, string adminId, DateTime? fromDate = null, DateTime? toDate = null)
        {
            var statuses = UnitOfWork.UserEntity
                .GetQueryable(x => x.UserId == adminId && x.EntityType == entityType
                    && (fromDate == null || x.Created_at >= fromDate) && (toDate == null || x.Created_at <= toDate))
                .Select(x => x.Entity!.Status)
                .ToList();
            return new EntityKPIsDto
            {
                ActiveCount = statuses.Count(s => s == (int)UserStatus.Active),
                InActiveCount = statuses.Count(s => s == (int)UserStatus.Inactive),
                PendingCount = statuses.Count(s => s == (int)UserStatus.Pending)
            };
        }

        public async Task<EntityMapKPIsVM> GetMapKPIs(string adminId, DateTime? from = null, DateTime? to = null)
        {
            // active stays a query, so each of the three database calls below applies this filter
            // again.
            var active = UnitOfWork.UserEntity
                .GetQueryable(x => x.UserId == adminId && x.Entity!.Status == (int)UserStatus.Active
                    && (from == null || x.Created_at >= from) && (to == null || x.Created_at <= to));
            var addresses = await active.SelectMany(x => x.EntityAddresses!)
                .Select(a => new { a.State, a.County, a.City })
                .ToListAsync();
            // Counties are counted as state and county pairs, so one county name in two states
            // counts twice. Cities are counted by name alone, so one city name in two states
            // counts once.
            return new EntityMapKPIsVM
            {
                // Entity types as the dashboard numbers them: 1 entities, 2 service providers.
                ActiveEntities = await active.CountAsync(x => x.EntityType == 1),
                ActiveProviders = await active.CountAsync(x => x.EntityType == 2),
                TotalStates = addresses.Select(a => a.State).Distinct().Count(),
                TotalCounties = addresses.Select(a => (a.State, a.County)).Distinct().Count(),
                TotalCities = addresses.Select(a => a.City).Distinct().Count()
            };
        }

        /// <summary>
        /// The id of the link between this entity and this admin, or null when there is none. The
        /// nullable cast makes an empty result null rather than 0.
        /// </summary>
        public long? GetUserEntityId(string entityId, string userId) =>
            UnitOfWork.UserEntity.GetQueryable(x => x.EntityId == entityId && x.UserId == userId)
                .Select(x => (long?)x.Id)
                .FirstOrDefault();

        public bool IsExistEntity(string entityId, string userId) =>
            UnitOfWork.UserEntity.GetQueryable(x => x.EntityId == entityId && x.UserId == userId).Any();

        /// <summary>
        /// Counts every UserEntity row the admin owns, of any type and date.
        /// </summary>
        public int Count(string userId) => UnitOfWork.UserEntity.GetQueryable(x => x.UserId == userId).Count();

        /// <summary>
        /// An entity's own profile: the phone and country code its UserEntity rows show.
        /// </summary>
        public async Task<bool> UpdateProfile(ProfileVM vm, string entityId)
        {
            // One entity can be linked to several admins, so each of its rows receives the new
            // values.
            var userEntities = await UnitOfWork.UserEntity.GetAll(x => x.EntityId == entityId);
            foreach (var userEntity in userEntities)
            {
                // Blank fields leave the stored value alone, but every row gets a new update time.
                if (!string.IsNullOrWhiteSpace(vm.Phone))
                    userEntity.Phone = vm.Phone;
                if (!string.IsNullOrWhiteSpace(vm.CountryCode))
                    userEntity.CountryCode = vm.CountryCode;
                userEntity.Updated_at = DateTime.UtcNow;
            }
            // False when the entity has no rows, because nothing is written.
            return await UnitOfWork.SaveChangesAsync();
        }
    }
}
