/*
 * Stores notes against a customer or a user entity and returns them one page at a time, with
 * creation times formatted for the caller. The three AddNotes overloads each map a view model onto
 * a Notes record, stamp the owning and creating user ids, and save through the shared UnitOfWork;
 * two return the save result and one returns the new id. The two listing methods work the same
 * way. They build a filtered query and return the incoming SearchPage untouched when nothing
 * matches. Otherwise they fetch one page newest first, fill the paging counters, and rewrite each
 * DTO's Created_at using the timezone, date format and time format read from the JWT service.
 */
using AutoMapper;
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Utility.Constants;
using Data.Utility.Helpers;
using Microsoft.EntityFrameworkCore;
using Models;
using Models.DB;
using Models.Dto;
using Models.VM;
using System.Data;

namespace Data.Services.Implementation
{
    /// <summary>
    /// Only the listing methods use the injected JWT service, to read the caller's timezone and
    /// date and time formats.
    /// </summary>
    public class NotesService(IJwtService jwtService) : BaseService, INotesService
    {
        private readonly IJwtService _jwtService = jwtService;
        public async Task<bool> AddNotes(NotesCustomerVM vm, string userId, string createdById)
        {
            var model = Mapper.Map<Notes>(vm);
            model.UserId = userId;
            model.CreatedById = createdById;
            UnitOfWork.Notes.Add(model);
            return await UnitOfWork.SaveChangesAsync();
        }
        /// <summary>
        /// The id is read after SaveChangesAsync so that a key set by the store can appear on the
        /// model; the boolean from the save is not passed back.
        /// </summary>
        public async Task<long> AddNotes(NotesVM vm, string userId, string createdById)
        {
            var model = Mapper.Map<Notes>(vm);
            model.UserId = userId;
            model.CreatedById = createdById;
            UnitOfWork.Notes.Add(model);
            await UnitOfWork.SaveChangesAsync();
            return model.Id;
        }
        /// <summary>
        /// Same as the customer overload, but it also links the note to a user entity by that
        /// entity's numeric id.
        /// </summary>
        public async Task<bool> AddNotes(NotesEntityVM vm, string userId, long userEntityId, string createdById)
        {
            var model = Mapper.Map<Notes>(vm);
            model.UserId = userId;
            model.UserEntityId = userEntityId;
            model.CreatedById = createdById;
            UnitOfWork.Notes.Add(model);
            return await UnitOfWork.SaveChangesAsync();
        }
        /// <summary>
        /// The timezone argument is replaced at once by the JWT value, so what the caller passes
        /// has no effect. Notes are filtered by customer and note type. Only a non-admin asking for
        /// private notes is further limited to notes whose UserId is their own; admins, and every
        /// other note type, see all matching notes.
        /// </summary>
        public async Task<SearchPage<int>> GetAllNotesByCustomerId(Guid customerId, string userId, int noteType, bool isAdmin, SearchPage<int> search, string timezone)
        {
            timezone = _jwtService.ExtractTimezone();
            var dateFormat = _jwtService.ExtractDateFormat();
            var timeFormat = _jwtService.ExtractTimeFormat();
            var query = UnitOfWork.Notes.GetQueryable(p => p.CustomerId.Equals(customerId) && p.NoteType.Equals(noteType));
            if (!isAdmin && noteType == (int)NoteType.Private)
            {
                query = query.Where(x => x.UserId.Equals(userId));
            }
            // When nothing matches, the caller's SearchPage comes back as it arrived, with its
            // Data, counts and flags unchanged.
            if (query?.Any() == false)
            {
                return search;
            }
            // CurrentPage is 1-based: page 3 with PageSize 10 skips 20 rows and takes 10. The
            // Includes load CreatedBy and User so the mapper can read them.
            var records = await query
                .Include(x => x.CreatedBy)
                .Include(x => x.User)
                .OrderByDescending(x => x.Created_at)
                .Skip((search.CurrentPage - 1) * (int)search.PageSize)
                .Take((int)search.PageSize)
                .ToListAsync();

            // TotalCount counts the whole filtered query, not just this page. For example, 23
            // notes with PageSize 10 give Ceiling(2.3) = 3 pages, so on page 3 HasNext is false
            // and HasPrevious is true.
            search.TotalCount = query.Count();
            search.TotalPages = (int)Math.Ceiling(search.TotalCount / (double)search.PageSize);
            search.HasNext = search.CurrentPage < search.TotalPages;
            search.HasPrevious = search.CurrentPage > 1;
            var dtoList = Mapper.Map<NotesDto[]>(records);
            if (dtoList is not null)
            {
                foreach (var item in dtoList)
                {
                    // Each DTO is matched back to its record by Id to get the raw DateTime, with
                    // DateTime.Now used only if no record matches. The converted time is formatted
                    // as the date format and the time format joined by a space.
                    var timestamp = records.FirstOrDefault(x => x.Id.Equals(item.Id))?.Created_at ?? DateTime.Now;
                    var newTimestamp = timestamp.ConvertToTimezone(timezone);
                    item.Created_at = newTimestamp.ToString($"{dateFormat} {timeFormat}");
                }
            }

            search.Data = dtoList!;
            return search;
        }
        /// <summary>
        /// For public notes the entity is found by EntityId alone, and every user's notes on it are
        /// returned. For any other type the entity must belong to the caller, and only the caller's
        /// own notes are kept. As in the customer listing, the timezone argument is overwritten.
        /// </summary>
        public async Task<SearchPage<int>> GetAllNotesByEntityId(string entityId, string userId, int noteType, SearchPage<int> search, string timezone)
        {
            timezone = _jwtService.ExtractTimezone();
            var dateFormat = _jwtService.ExtractDateFormat();
            var timeFormat = _jwtService.ExtractTimeFormat();

            IQueryable<Notes> query;
            if (noteType == (int)NoteType.Public)
            {
                var entity = await UnitOfWork.UserEntity.Get(x => x.EntityId.Equals(entityId));
                if (entity is null)
                    return search;

                query = UnitOfWork.Notes.GetQueryable(x => x.UserEntityId == entity.Id && x.NoteType == noteType);
                if (!query.Any())
                    return search;
            }
            else
            {
                var entity = await UnitOfWork.UserEntity.Get(x => x.UserId.Equals(userId) && x.EntityId.Equals(entityId));
                if (entity is null)
                    return search;

                query = UnitOfWork.Notes.GetQueryable(x => x.UserEntityId == entity.Id && x.NoteType == noteType && x.UserId.Equals(userId));
                if (!query.Any())
                    return search;
            }


            // Paging, counting and time formatting from here on mirror GetAllNotesByCustomerId.
            var records = await query
                .Include(x => x.CreatedBy)
                .Include(x => x.User)
                .OrderByDescending(x => x.Created_at)
                .Skip((search.CurrentPage - 1) * (int)search.PageSize)
                .Take((int)search.PageSize)
                .ToListAsync();

            search.TotalCount = query.Count();
            search.TotalPages = (int)Math.Ceiling(search.TotalCount / (double)search.PageSize);
            search.HasNext = search.CurrentPage < search.TotalPages;
            search.HasPrevious = search.CurrentPage > 1;
            var dtoList = Mapper.Map<NotesDto[]>(records);
            if (dtoList is not null)
            {
                foreach (var item in dtoList)
                {
                    var timestamp = records.FirstOrDefault(x => x.Id.Equals(item.Id))?.Created_at ?? DateTime.Now;
                    var newTimestamp = timestamp.ConvertToTimezone(timezone);
                    item.Created_at = newTimestamp.ToString($"{dateFormat} {timeFormat}");
                }
            }
            search.Data = dtoList!;
            return search;
        }
    }
}
