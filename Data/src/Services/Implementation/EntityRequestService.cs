/*
 * Lists an account's entity requests of one type as a page of display rows. GetAll filters by
 * request type and owner and counts the matches before paging. It then loads one page with each
 * request's entity, notes and rejection notes. Each row's stored JSON is turned into the type its
 * request type names, and its creation time is converted to the caller's timezone. The search
 * object passed in is filled and returned, which overwrites its TotalCount and Data.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Utility.Constants;
using Data.Utility.EnumModels;
using Data.Utility.Helpers;
using Database;
using Microsoft.EntityFrameworkCore;
using Models;
using Models.Dto;
using Models.Dto.CategoriesSpecialty;
using Models.Dto.CustomFields;
using Models.VM;
using Newtonsoft.Json;

namespace Data.Services.Implementation
{
    public class EntityRequestService : BaseService, IEntityRequestService
    {
        private readonly ApplicationDbContext context;
        private readonly IJwtService jwtService;

        public EntityRequestService(ApplicationDbContext context, IJwtService jwtService)
        {
            this.context = context;
            this.jwtService = jwtService;
        }

        public async Task<SearchPage<RequestFilter>> GetAll(Entity_RequestType requestType, string userId, string roleName, string timezone, bool isEntity, SearchPage<RequestFilter> search)
        {
            // The date format and time format come from the caller's token and are joined with a
            // space into one format string for the creation time.
            var format = jwtService.ExtractDateFormat() + " " + jwtService.ExtractTimeFormat();
            // isEntity picks which side to match. An entity sees requests on its own UserEntity
            // rows, and anyone else sees requests whose UserEntity belongs to its network. The
            // newest requests come first.
            var query = context.EntityRequests
                .Where(x => x.RequestType == (int)requestType && (isEntity ? x.UserEntity!.EntityId == userId : x.UserEntity!.UserId == userId))
                .Include(x => x.UserEntity).ThenInclude(x => x!.Entity)
                .Include(x => x.Notes)
                .Include(x => x.RejectionNotes)
                .OrderByDescending(x => x.Created_at)
                .AsQueryable();
            // The count runs before Skip and Take, so TotalCount covers every match and not just
            // this page.
            search.TotalCount = await query.CountAsync();
            // A null or zero page size returns every match. Pages start at 1, so page 3 with size
            // 10 skips 20 rows.
            if (search.PageSize > 0)
                query = query.Skip((search.CurrentPage - 1) * search.PageSize.Value).Take(search.PageSize.Value);

            // Rows are mapped in memory after the page is loaded. The address line is always
            // empty, and the entity's names and email fall back to empty strings when the entity
            // is null.
            var rows = (await query.ToListAsync()).Select(x => new EntityRequestDto
            {
                Id = (int)x.Id,
                RequestType = x.RequestType,
                Status = x.Status,
                Obj = Payload(requestType, x.JsonObj),
                EnumStatusModel = new EnumStatusModel((EntityRequestStatus)x.Status),
                Notes = Mapper.Map<NotesVM>(x.Notes),
                RejectionNotes = Mapper.Map<NotesVM>(x.RejectionNotes),
                Created_at = x.Created_at.ConvertToTimezone(timezone).ToString(format),
                UserEntityId = x.UserEntityId,
                UserEntity = new Request_UserEntityDto
                {
                    Id = x.UserEntityId,
                    AddressLine1 = "",
                    Rating = x.UserEntity!.Rating,
                    CountryCode = x.UserEntity.CountryCode,
                    Phone = x.UserEntity.Phone,
                    EntityId = x.UserEntity.EntityId,
                    NetworkId = x.UserEntity.UserId,
                    Entity = new Request_UserDto
                    {
                        Id = x.UserEntity.EntityId,
                        FirstName = x.UserEntity.Entity?.FirstName ?? "",
                        LastName = x.UserEntity.Entity?.LastName ?? "",
                        Email = x.UserEntity.Entity?.Email ?? ""
                    }
                }
            }).ToList();
            // The rows are wrapped in a TableDisplayFieldsDto and stored in search.Data, as the
            // interface describes.
            search.Data = new TableDisplayFieldsDto<EntityRequestDto> { Data = rows };
            return search;
        }

        /// <summary>
        /// What was asked for, as the request stored it: a category, a speciality, or an entity with its addresses.
        /// </summary>
        private static object? Payload(Entity_RequestType requestType, string? json) => json == null ? null : requestType switch
        {
            Entity_RequestType.Category => JsonConvert.DeserializeObject<CategoriesRequestDto>(json),
            Entity_RequestType.Speciality => JsonConvert.DeserializeObject<AddSpecialtyRequestDto>(json),
            _ => JsonConvert.DeserializeObject<RequestEntityVM>(json)
        };
    }
}
