/*
 * Exposes HTTP endpoints under api/notes that add notes and return pages of notes, each note
 * attached either to an entity or to a customer. Each action first checks its input. Unless the
 * caller holds the admin role, it then confirms through IEntityService or ITrailService that the
 * target belongs to the caller. Only after that does it call INotesService. Caller identity comes
 * from BaseController values such as AdminId, UserId and UserIdOrParentId, which are passed on to
 * the services. Failures are reported as 400, except a missing user on private-note reads, which
 * gives 401.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Data.Services.Contract;
using Data.Utility.Constants;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Models;
using Models.DB.Users;
using Constants = Data.Utility.Constants;

namespace TallaNo.Controllers
{
    [Route("api/notes")]
    [Authorize]
    public class NotesController : BaseController
    {
        private readonly INotesService notesService;

        private readonly ICustomerService customerService;

        private readonly IEntityService entityService;

        private readonly ITrailService trailService;

        private readonly UserManager<User> userManager;

        public NotesController(INotesService notesService, ICustomerService customerService, IEntityService entityService, ITrailService trailService, UserManager<User> userManager)
        {
            this.notesService = notesService;
            this.customerService = customerService;
            this.entityService = entityService;
            this.trailService = trailService;
            this.userManager = userManager;
        }

        #region Entity Notes

        /// <summary>
        /// Looks up the entity's user id from the entity id and AdminId. A null result means the
        /// entity is not linked to that caller and is reported as UserNotFound. The note is then
        /// stored with UserIdOrParentId, the resolved entity user id and UserId, in that order. The
        /// success title casts vm.NoteType to Constants.NoteType, so a value matching
        /// NoteType.Private reads "Private notes successfully added".
        /// </summary>
        [HttpPost]
        [Route("entity")]
        public async Task<IActionResult> Add(Models.VM.NotesEntityVM vm)
        {
            if (!ModelState.IsValid)
                return BadRequest(new ResponseModel { StatusCode = 400, Title = Constants.ExceptionErrors.InvalidInputData, Data = ModelState });

            var entityUserId = entityService.GetUserEntityId(entityId: vm.EntityId, userId: AdminId);
            if (!entityUserId.HasValue)
                return BadRequest(new ResponseModel { StatusCode = 400, Title = Constants.ExceptionErrors.UserNotFound, Errors = Constants.ExceptionErrors.UserNotFound });

            var result = await notesService.AddNotes(vm, UserIdOrParentId, entityUserId.Value, UserId);

            if (!result)
                return BadRequest(new ResponseModel { StatusCode = 400, Title = Constants.ExceptionErrors.SomethingGoesWrong });
            else
                return Ok(new ResponseModel { StatusCode = 200, Title = $"{(Constants.NoteType)vm.NoteType} notes successfully added" });
        }

        #endregion

        /// <summary>
        /// entityId stays a string here. Only a well-formed all-zero GUID is rejected as a missing
        /// customer. Any other text, GUID or not, goes on to the existence check. Paging defaults
        /// to page 1 with 5 rows.
        /// </summary>
        [HttpGet]
        [Route("entity/{entityId}/{noteType}")]
        public async Task<IActionResult> Get([FromRoute] string entityId, [FromRoute] int noteType, int pageNo = 1, int pageSize = 5)
        {
            if (Guid.TryParse(entityId, out var entityGuid) && Guid.Empty.Equals(entityGuid))
            {
                return BadRequest(new ResponseModel
                {
                    StatusCode = 400,
                    Errors = Constants.ExceptionErrors.CustomerIsRequired,
                    Title = Constants.ExceptionErrors.CustomerIsRequired
                });
            }

            var isExist = entityService.IsExistEntity(entityId, AdminId);
            if (!isExist)
            {
                return BadRequest(new ResponseModel
                {
                    StatusCode = 400,
                    Errors = Constants.ExceptionErrors.UserNotFound,
                    Title = Constants.ExceptionErrors.UserNotFound
                });
            }

            // Private notes need an extra role check. The AdminId user must exist, otherwise the
            // result is 401. That user must also not hold the entity role, otherwise the result is
            // 400. Every other note type skips this block.
            if (noteType == (int)(Constants.NoteType.Private))
            {
                var user = await userManager.FindByIdAsync(AdminId);
                if (user == null)
                {
                    return Unauthorized(new ResponseModel
                    {
                        StatusCode = 401,
                        Errors = Constants.ExceptionErrors.Unauthorized
                    });
                }

                var roles = await userManager.GetRolesAsync(user);
                if (roles.Any(x => x.Equals(RolesConstant.EntityRole)))
                {
                    return BadRequest(new ResponseModel
                    {
                        StatusCode = 400,
                        Errors = "You have no rights to access private notes"
                    });
                }
            }

            // pageNo and pageSize go to the service as given, with no bounds check, together with
            // the caller's Timezone.
            var searchFilter = new SearchPage<int>
            {
                CurrentPage = pageNo,
                PageSize = pageSize
            };
            var data = await notesService.GetAllNotesByEntityId(entityId, UserIdOrParentId, noteType, searchFilter, Timezone);

            return Ok(new ResponseModel { StatusCode = 200, Data = data });
        }

        //Customer
        #region Customer Notes

        [HttpPost]
        [Route("customer")]
        public async Task<IActionResult> Add(Models.VM.NotesCustomerVM vm)
        {
            // Ownership is checked with trailService.CheckCustomer against UserIdOrParentId,
            // unlike the entity variant. The service call also takes no separate entity user id.
            if (!ModelState.IsValid)
                return BadRequest(new ResponseModel { StatusCode = 400, Title = Constants.ExceptionErrors.InvalidInputData, Data = ModelState });

            var isExist = trailService.CheckCustomer(vm.CustomerId, UserIdOrParentId);
            if (!isExist)
                return BadRequest(new ResponseModel { StatusCode = 400, Title = Constants.ExceptionErrors.UserNotFound, Errors = Constants.ExceptionErrors.UserNotFound });

            var result = await notesService.AddNotes(vm, UserIdOrParentId, UserId);

            if (!result)
                return BadRequest(new ResponseModel { StatusCode = 400, Title = Constants.ExceptionErrors.SomethingGoesWrong });
            else
                return Ok(new ResponseModel { StatusCode = 200, Title = $"{(Constants.NoteType)vm.NoteType} notes successfully added" });
        }

        /// <summary>
        /// The customer id is bound as a Guid, and Guid.Empty is rejected as a missing customer.
        /// Paging defaults to page 1 with 10 rows, twice the entity list's default size.
        /// </summary>
        [HttpGet]
        [Route("customer/{customerId}/{noteType}")]
        public async Task<IActionResult> Get([FromRoute] Guid customerId, [FromRoute] int noteType, int pageNo = 1, int pageSize = 10)
        {
            if (Guid.Empty.Equals(customerId))
            {
                return BadRequest(new ResponseModel
                {
                    StatusCode = 400,
                    Errors = Constants.ExceptionErrors.CustomerIsRequired,
                    Title = Constants.ExceptionErrors.CustomerIsRequired
                });
            }

            // The caller counts as admin when either their own role or their parent's role equals
            // the admin role. Admins skip the CheckCustomer ownership lookup entirely. The same
            // flag is also handed to GetAllNotesByCustomerId along with UserIdOrParentId.
            var adminRole = RoleName.Equals(RolesConstant.AdminRole) || ParentRoleName.Equals(RolesConstant.AdminRole);
            var isExist = adminRole;
            if (!isExist)
                isExist = trailService.CheckCustomer(customerId, UserIdOrParentId);
            if (!isExist)
                return BadRequest(new ResponseModel
                {
                    StatusCode = 400,
                    Errors = Constants.ExceptionErrors.UserNotFound,
                    Title = Constants.ExceptionErrors.UserNotFound
                });

            var searchFilter = new SearchPage<int>
            {
                CurrentPage = pageNo,
                PageSize = pageSize
            };

            var data = await notesService.GetAllNotesByCustomerId(customerId, UserIdOrParentId, noteType, adminRole, searchFilter, Timezone);

            return Ok(new ResponseModel { StatusCode = 200, Data = data });
        }

        #endregion
    }
}
