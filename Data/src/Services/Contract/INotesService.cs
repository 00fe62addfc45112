/*
 * Declares note creation for general, customer and entity targets, and paged note listings by
 * customer or entity, filtered by note type and timezone.
 */
using Models;
using Models.VM;

namespace Data.Services.Contract
{
    public interface INotesService
    {
        /// <summary>
        /// Unlike the other overloads, this returns a long rather than a success flag.
        /// </summary>
        Task<long> AddNotes(NotesVM vm, string userId, string createdById);
        Task<bool> AddNotes(NotesCustomerVM vm, string userId, string createdById);
        /// <summary>
        /// Takes the user entity id as its own argument in addition to the view model.
        /// </summary>
        Task<bool> AddNotes(NotesEntityVM vm, string userId, long userEntityId, string createdById);
        Task<SearchPage<int>> GetAllNotesByCustomerId(Guid customerId, string userId, int noteType, bool isAdmin, SearchPage<int> search, string timezone);
        Task<SearchPage<int>> GetAllNotesByEntityId(string entityId, string userId, int noteType, SearchPage<int> search, string timezone);
    }
}
