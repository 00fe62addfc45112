/*
 * Schedules an appointment through an authorized POST to api/appointment and records it in the
 * customer's trail. The referral named by ReferId is loaded first, and without it nothing is
 * saved. A trail entry is built only when the appointment service reports success. It uses the
 * referral's customer and referrer names and the view model's date and notes.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Models;
using Models.DB.Customers;
using Models.Dto;
using Models.VM;

namespace TallaNo.Controllers
{
	[Route("api/appointment")]
	[Authorize]
    public class AppointmentController : BaseController
    {
        private readonly IAppointmentService appointmentService;
        private readonly ITrailService trailService;
        private readonly IEntityService entityService;
        private readonly IReferService referService;

        public AppointmentController(IAppointmentService appointmentService, ITrailService trailService, IEntityService entityService, IReferService referService)
        {
            this.appointmentService = appointmentService;
            this.trailService = trailService;
            this.entityService = entityService;
            this.referService = referService;
        }

        [HttpPost]
        [Route("")]
        public async Task<IActionResult> Add(AppointmentVM vm)
        {
            // Loading the referral before saving means a missing ReferId rejects the request with
            // 400 before any appointment exists.
            InOutBoundDto? inOutBoundDto = await referService.Get(vm.ReferId);

            if (inOutBoundDto == null)
            {
                return BadRequest(new ResponseModel
                {
                    StatusCode = 400,
                    Errors = "Refer is not found"
                });
            }

            var res = await appointmentService.Add(vm);

            if (res)
            {
                // Null customer or referrer names print as empty text in the interpolation.
                // AppointmentDateTime.Date is still a DateTime, with its time set to midnight, so
                // the string shows a zeroed time in the current culture's format.
                var comments = $"Appointment confirmed for {inOutBoundDto?.Customer?.FirstName} {inOutBoundDto?.Customer?.LastName} on {vm.AppointmentDateTime.Date}, referred by {inOutBoundDto?.ReferBy?.FirstName} {inOutBoundDto?.ReferBy?.LastName}.";

                await trailService.Add(new Trail
                {
                    Title = "Scheduled Appointment",
                    CustomerId = vm.CustomerId,
                    Notes = vm.Notes,
                    Comments = comments,
                    ReferToId = UserIdOrParentId,
                    Type = (int)Data.Utility.Constants.TrailTypes.Appointment,
                    Date = vm.AppointmentDateTime,
                    ReferById = inOutBoundDto.ReferById,
                    Status = (int)Data.Utility.Constants.TrailStatus.ReferralAppointment
                });

            }

            // The status depends only on res; whatever happens in the trail write above does not
            // change it.
            return res == false ? BadRequest(new ResponseModel() { StatusCode = 400, Title = $"The appointment could not be scheduled" }) : Ok(new ResponseModel() { StatusCode = 200, Title = $"The appointment has been successfully scheduled" });
        }
    }
}
