/*
 * Generates KPI reports and lists, renames and deletes them through IKPIService, for callers that
 * pass the class's Authorize check. Generation reads the caller's id from the NameIdentifier
 * claim, passes it with several BaseController identifiers, and reshapes a successful result into
 * a ReportGenerationResponse. The listing passes no report-type display name to its service. The
 * management endpoints mirror the service's StatusCode as the HTTP status.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Models;
using Models.Dto;
using Models.Dto.Dashboard;
using System.Security.Claims;

namespace TallaNo.Controllers
{
    [Route("api/report")]
    [Authorize]
    public class KPIController : BaseController
    {
        private readonly IKPIService _kPIService;
        public KPIController(IKPIService kPIService)
        {
            _kPIService = kPIService;
        }

        [HttpPost("GenerateReport")]
        public async Task<IActionResult> GenerateReport(GenerateReportDto req) {
            var claimsIdentity = HttpContext.User.Identity as ClaimsIdentity;
            var userId = GetUserIdFromClaimsIdentity(claimsIdentity);

            // The claim-derived Guid and the UserId property go to the service side by side. They
            // are followed by UserIdOrParentId, AdminId and TenantId, in this order.
            var serviceResp = await _kPIService.GenerateReport(req, userId, UserId, UserIdOrParentId, AdminId, TenantId);
            // Success is judged by the result's shape. The response must be a ResponseModel whose
            // Data is a ReportGenerationData with formatsDone above zero. For example, formatsDone
            // 2 returns 200 with the generated file list, while formatsDone 0, or any cast giving
            // null, falls through to the 400 below.
            var result = serviceResp as ResponseModel;
            var generated = result?.Data as ReportGenerationData;
            if (generated is not null && generated.formatsDone > 0)
            {
                // A null baseFileName is sent to the client as an empty string.
                var baseName = generated.baseFileName ?? string.Empty;
                return Ok(new ReportGenerationResponse
                {
                    StatusCode = 200,
                    message = "Reports generated successfully!",
                    BaseName = baseName,
                    GeneratedFiles = generated.GeneratedFiles,
                    IsEmailSent = generated.IsEmailSent
                });
            }
            // Every outcome that misses the check above lands here with this fixed text, and the
            // service's ResponseModel is not passed on.
            return BadRequest("Invalid format specified");
        }
        [HttpGet("GetReports")]
        public async Task<object> GetAllReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // UserId becomes Guid.Empty when it is not a Guid, and the service's StatusCode
            // becomes the HTTP status.
            var serviceResp = await _kPIService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(UpdateReportDto updateReportDto)
        {
            var serviceResp = await _kPIService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            var serviceResp = await _kPIService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        /// <summary>
        /// Returns the Guid in the NameIdentifier claim, or Guid.Empty when the claim is absent or
        /// its value is not a Guid.
        /// </summary>
        private Guid GetUserIdFromClaimsIdentity(ClaimsIdentity identity)
        {
            var nameIdentifierClaim = identity.FindFirst(ClaimTypes.NameIdentifier);
            return nameIdentifierClaim != null && Guid.TryParse(nameIdentifierClaim.Value, out Guid userId)
                ? userId
                : Guid.Empty;
        }
    }
}
