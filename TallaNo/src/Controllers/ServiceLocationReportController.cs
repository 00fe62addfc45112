/*
 * Generates and manages service-location reports through IServiceLocationService. Generation
 * builds a states-list address from configuration and hands it to the service with AdminId and
 * UserId, turning any exception into a ResponseModel. Listing filters by the display name of
 * Report_Types.ServiceLocations. Renaming and deleting use the caller's parsed Guid and mirror the
 * service's StatusCode as the HTTP status.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.VM;

namespace TallaNo.Controllers
{
    [Route("api/Reports/ServiceLocations")]
    public class ServiceLocationReportController : BaseController
    {
        private readonly IServiceLocationService _serviceLocationService;
        /// <summary>
        /// Read during each generation request to get the ApiBaseUrl setting.
        /// </summary>
        private readonly IConfiguration _configuration;
        public ServiceLocationReportController(IServiceLocationService serviceLocationService, IConfiguration configuration)
        {
            _serviceLocationService = serviceLocationService;
            _configuration = configuration;
        }

        [HttpPatch("generate-service-locations")]
        public async Task<ActionResult<ResponseModel>> GenerateServiceLocations([FromQuery] ServiceLocationVM request)
        {
            try
            {
                // The file name is appended to ApiBaseUrl directly, so the base must end in a path
                // separator. For example, a base ending in "/api/" yields
                // ".../api/StatesList.json". A missing key reads as null, which concatenates as
                // empty and leaves just "StatesList.json".
                string stateApi = _configuration["ApiBaseUrl"] + "StatesList.json";
                // The argument order is AdminId, UserId, then the states address. The result is
                // returned as a value and goes out with HTTP 200.
                var res = await _serviceLocationService.GenerateReport(request, AdminId, UserId, stateApi);
                return res;
            }
            catch(Exception ex)
            {
                // The response is sent as HTTP 400, with StatusCode 500 and the exception message
                // in the body.
                return BadRequest(new ResponseModel()
                {
                    Title = "Service Locations",
                    StatusCode = 500,
                    Errors = ex.Message
                });
            }
        }

        [HttpGet("get-all-reports")]
        public async Task<object> GetAllReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // Report_Types.ServiceLocations supplies the filter. The user Guid falls back to
            // Guid.Empty when UserId does not parse.
            var serviceResp = await _serviceLocationService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, Report_Types.ServiceLocations.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        /// <summary>
        /// The full namespace binds the body to the Models.Dto.Dashboard DTO while
        /// Models.Dto.Reports is imported.
        /// </summary>
        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(Models.Dto.Dashboard.UpdateReportDto updateReportDto)
        {
            var serviceResp = await _serviceLocationService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            var serviceResp = await _serviceLocationService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
    }
}
