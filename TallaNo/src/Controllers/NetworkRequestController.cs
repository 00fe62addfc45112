/*
 * Generates network-request reports and lists, renames and deletes them through
 * INetworkRequestService. Before generating, it decides from RoleName and ParentRoleName whether
 * the caller acts as an entity. It passes that flag with UserIdOrParentId, RoleName and Timezone.
 * Listing filters by the display name of ReportTypes.NetworkRequests, and the management endpoints
 * forward the service's StatusCode as the HTTP status.
 */
using Data.Utility.Constants;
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
    [Route("api/Reports/NetworkRequestReport")]
    public class NetworkRequestController : BaseController
    {
        private readonly INetworkRequestService _networkRequestService;

        public NetworkRequestController(INetworkRequestService networkRequestService)
        {
            _networkRequestService = networkRequestService;
        }

        [HttpPatch("generate-network-request-report")]
        public async Task<ActionResult<ResponseModel>> GenerateNetworkRequestReport([FromQuery] NetworkRequestsVM request)
        {
            try
            {
                // True when either the caller's own role or its parent role equals
                // RolesConstant.EntityRole, so a user under an entity parent is treated as an
                // entity as well.
                bool isEntity = ParentRoleName.Equals(RolesConstant.EntityRole) || RoleName.Equals(RolesConstant.EntityRole);
                ResponseModel? resp = await _networkRequestService.GenerateReport(request, UserIdOrParentId, RoleName, Timezone, isEntity);
                // The service is declared to return a nullable ResponseModel. The null-forgiving
                // operator only silences the compiler warning; it does not change what is
                // returned, and a value is sent with HTTP 200.
                return resp!;
            }
            catch(Exception ex)
            {
                // Any exception becomes HTTP 400, with StatusCode 500 and the exception message in
                // the body.
                return BadRequest(new ResponseModel()
                {
                    Title = "Network Reqeust",
                    StatusCode = 500,
                    Errors = ex.Message
                });
            }
        }

        [HttpGet("get-all-reports")]
        public async Task<object> GetAllReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // A UserId that does not parse as a Guid is passed as Guid.Empty; the HTTP status
            // copies the service's StatusCode.
            var serviceResp = await _networkRequestService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, ReportTypes.NetworkRequests.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
        /// <summary>
        /// The DTO type is spelled out from Models.Dto.Dashboard because Models.Dto.Reports is
        /// imported too.
        /// </summary>
        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(Models.Dto.Dashboard.UpdateReportDto updateReportDto)
        {
            var serviceResp = await _networkRequestService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            var serviceResp = await _networkRequestService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
    }
}
