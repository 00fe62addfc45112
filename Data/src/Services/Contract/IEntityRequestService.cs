using Models;

namespace Data.Services.Contract
{
    /// <summary>
    /// The requests entities make to join a network: new entities, locations, categories and specialities.
    /// </summary>
    public interface IEntityRequestService
    {
        /// <summary>
        /// The requests of one type the user's network received (or, for an entity, the ones it sent);
        /// Data holds a TableDisplayFieldsDto&lt;EntityRequestDto&gt;.
        /// </summary>
        Task<SearchPage<RequestFilter>> GetAll(Entity_RequestType requestType, string userId, string roleName, string timezone, bool isEntity, SearchPage<RequestFilter> search);
    }
}
