/*
 * Forwards one-time-password send and verify requests to IOtpManagerService and relays the
 * service's result. Each action rejects a null body with 400 itself. Otherwise it uses the
 * StatusCode carried in the service's ResponseType as the HTTP status and sends that object back
 * as the body. The service alone therefore decides codes such as 202 for verification.
 */
using Data.Services.Contract;
using Data.Utility;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;
using System.Threading.Tasks;
using Models.Dto.Otp;
using Microsoft.AspNetCore.Authorization;

namespace TallaNo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class OtpController : ControllerBase
    {
        private readonly IOtpManagerService _service;

        public OtpController(IOtpManagerService service)
        {
            _service = service;
        }

        [HttpPost("send-otp")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseType), 200)]
        [ProducesResponseType(typeof(ResponseType), 400)]
        [ProducesResponseType(typeof(ResponseType), 401)]
        [ProducesResponseType(typeof(ResponseType), 500)]
        public async Task<object> SendOtpAsync([FromBody] SendOtpRequest request)
        {
            // This guard covers a body that binds to null, so the service is never called with a
            // null request.
            if (request == null)
            {
                return BadRequest(new ResponseType
                {
                    StatusCode = 400,
                    Message = "Request cannot be null."
                });
            }

            var result = await _service.SendOtpAsync(request);

            // StatusCode(result.StatusCode, result) writes whatever status the service chose. A
            // code outside the declared ProducesResponseType list still passes through unchanged.
            return StatusCode(result.StatusCode, result);
        }

        [HttpPost("verify-otp")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseType), 202)]
        [ProducesResponseType(typeof(ResponseType), 400)]
        [ProducesResponseType(typeof(ResponseType), 401)]
        [ProducesResponseType(typeof(ResponseType), 500)]
        public async Task<object> VerifyOtp([FromBody] VerifyOtpRequest request)
        {
            if (request == null)
            {
                return BadRequest(new ResponseType
                {
                    StatusCode = 400,
                    Message = "Request cannot be null."
                });
            }


            // Verification follows the same path as sending: the null guard, then the service
            // call, then its own status code and body.
            var result = await _service.VerifyOtpAsync(request);
            return StatusCode(result.StatusCode, result);
        }
    }
}
