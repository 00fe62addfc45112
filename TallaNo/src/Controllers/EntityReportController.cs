/*
 * Handles two report kinds through one IEntityReportService: entity reports and service-provider
 * reports. Each kind has its own PATCH generator, one listing endpoint switches between them with
 * a flag, and both kinds share renaming and deleting. A generation failure is caught and sent back
 * as a ResponseModel holding the exception message. The other endpoints forward the service's
 * StatusCode as the HTTP status and use Guid.Empty when UserId is not a Guid.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;
using Models.VM;

namespace TallaNo.Controllers
{
    [Route("api/Reports/EntitiesReport")]
    public class EntityReportController : BaseController
    {
        private readonly IEntityReportService _entityReportService;
        public EntityReportController(IEntityReportService entityReportService)
        {
            _entityReportService = entityReportService;
        }

        [HttpPatch("generate-entities-Report")]
        public async Task<ActionResult<ResponseModel>> GenerateEntitiesReport([FromQuery] EntityReportVM request)
        {
            try
            {
                // The argument order differs from the service-provider call below. Here AdminId
                // comes before UserId; there UserId comes first and Timezone is added. Keep each
                // call matched to its own service signature when either signature changes.
                ResponseModel res = await _entityReportService.GenerateReport(request, AdminId, UserId);
                // Returned as the value, so the response is HTTP 200 whatever StatusCode the
                // service set.
                return res;
            }
            catch (Exception ex)
            {
                // The exception becomes HTTP 400 with a body whose StatusCode reads 500 and whose
                // Errors holds the message.
                return BadRequest(new ResponseModel()
                {
                    Title = "Customer Profile",
                    StatusCode = 500,
                    Errors = ex.Message
                });
            }
        }

        [HttpPatch("generate-service-provider-Report")]
        public async Task<ActionResult<ResponseModel>> GenerateServiceProviders([FromQuery] EntityReportVM request)
        {
            try
            {
                ResponseModel res = await _entityReportService.GenerateReportServiceProvider(request, UserId, AdminId, Timezone);
                return res;
            }
            catch (Exception ex)
            {
                return BadRequest(new ResponseModel()
                {
                    Title = "Customer Profile",
                    StatusCode = 500,
                    Errors = ex.Message
                });
            }
        }

        [HttpGet("get-all-reports")]
        public async Task<object> GetAllReports(bool isLoadingServiceProvider, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // The flag picks which stored report type is listed. For example,
            // isLoadingServiceProvider=true in the query gives ServiceProvider. False, or no value
            // at all (a bool left unbound stays false), gives Entities. The service filters by the
            // display name of the chosen enum value.
            ReportTypes reportTypes = isLoadingServiceProvider ? ReportTypes.ServiceProvider : ReportTypes.Entities;
            var serviceResp = await _entityReportService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, reportTypes.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
        /// <summary>
        /// One rename endpoint covers both report kinds; the service receives the caller's Guid
        /// alongside the DTO.
        /// </summary>
        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(UpdateReportDto updateReportDto)
        {
            var serviceResp = await _entityReportService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        /// <summary>
        /// One delete endpoint covers both kinds; the report is chosen by the query-string id.
        /// </summary>
        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            var serviceResp = await _entityReportService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
    }
}
