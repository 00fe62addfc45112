/*
 * Extends the generic CRUD contract for locations with int keys, adding view-model add and update,
 * paged search, name lookup, a duplicate-title check and an association step.
 */
using Models;
using Models.DB.Users;
using Models.Dto.User;
using Models.VM;

namespace Data.Services.Contract
{
    public interface ILocationService : ICrudService<Location, LocationDto, int>
    {
        Task<int> Add(LocationVM dto, string userId, string createdById);
        Task<bool> Update(long Id, LocationVM vm, string userId);
        /// <summary>
        /// Takes and returns a SearchPage&lt;int&gt;, so filters and results travel in the same
        /// object.
        /// </summary>
        Task<SearchPage<int>> GetAll(string userId, SearchPage<int> search);
        Task<string> GetByName(string loc, string userId);
        /// <summary>
        /// Takes the id alongside the new title, not the title alone.
        /// </summary>
        Task<bool> IsExist(string newTitle, int id, string userId);
        Task GetLocationToAllAssociatedEntities(int id);
    }
}
