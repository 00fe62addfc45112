using Models;
using Models.Dto;
using Models.VM;
using Models.Dto.User;
using Data.Utility.Constants;
using Models.DB;
using Models.DB.Users;

namespace Data.Services.Contract
{
    /// <summary>
    /// Contract for entity and service-provider records owned by an admin; most members take the
    /// caller's user id so results stay scoped to that caller.
    /// </summary>
    public interface IEntityService
    {
        /// <summary>
        /// Both dates are optional; a null bound leaves that side of the range open.
        /// </summary>
        EntityKPIsDto GetKPIs(int entityType, string adminId, DateTime? fromDate = null, DateTime? toDate = null);
        Task<EntityMapKPIsVM> GetMapKPIs(string adminId, DateTime? from = null, DateTime? to = null);
        List<UserNameOnly> GetAllForDDL(string userId, bool isEntity);
        List<UserNameOnly> GetSPDDLForEntity(string adminId, string userId);
        /// <summary>
        /// Addresses arrive as one serialized string rather than a typed list, so callers must
        /// serialize them before the call.
        /// </summary>
        Task<long> Add(EntityVM vm, string entityAddresses, string userId, string entityId, string createdById);
        /// <summary>
        /// Returns a success flag together with the affected record id.
        /// </summary>
        Task<(bool, long)> Update(EntityVM vm, string entityAddresses, string userId, string entityId);
        Task<MapSearchPage> MapListing(string userId, bool isEntity, string entityId, MapSearchPage search);
        Task<UserEntityFullDetailsDto> GetAllDetailsByEntityId(string entityId, string userId);
        /// <summary>
        /// Returns null when no matching entity exists for the given ids.
        /// </summary>
        long? GetUserEntityId(string entityId, string userId);
        bool IsExistEntity(string entityId, string userId);
        int Count(string userId);
        Task<string> GetColorCodeForEntity(string entityId);
        long? GetUserEntityId(string entityId);
        string GetUserEntityIdById(int entityId);
        string GetUserEntityEmailById(int entityId);
        Task<UserEntityBasicDetails> GetEntityBasicDetailsById(string entityId);
        Task<UserEntityBasicDetails[]> GetEntitiesByIds(string[] entitiesIds);
        Task<List<string>> GetEntitiesIdsByOwnerIds(string ownerId);
        Task<UserEntityBasicDetails[]> GetEntitiesByOwnerIds(string ownerId);
        /// <summary>
        /// Returns the type of the deleted record so callers can branch between individual and
        /// entity handling.
        /// </summary>
        Task<EntityTypes> Delete(string entityId, string userId);
        Task<SearchPage<EntitySPSearchFilter>> TableListing(string userId, string timezone, bool isEntity, string entityId, SearchPage<EntitySPSearchFilter> searchPage, EntityTypes entityType, UserStatus? userStatus = null);
        Task<EntityTypes> ChangeStatus(string entityId, string userId, int status);
        Task<UserEntityBasicDetails?> GetEntityBasicDetailsById(string entityId, string adminId);
        Task<bool> UpdateProfile(ProfileVM vm, string entityId);
        Task<EntityAddressDto[]> GetAllUserAddresses(long userEntityId);
        Task<string?> GetLinkedEntityNameForSP(string userId);
        Task<EntityAddressDto[]> GetEntityAddressesNSpecialities(long entityId);
    }
}
