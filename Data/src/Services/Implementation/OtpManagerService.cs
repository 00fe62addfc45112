/*
 * Runs one-time codes for the signed-in user named in the JWT, returning outcomes as ResponseType
 * objects with HTTP status codes rather than throwing. SendOtpAsync issues a code and emails it
 * when the target is email. VerifyOtpAsync checks a submitted code. MarkMfaVerifiedAsync only
 * stamps the time of MFA success on the user and checks no code itself. Each method first requires
 * a user id in the token and a matching user row, answering 401 otherwise. Each turns any
 * exception into a logged 500 carrying the inner exception's message when there is one.
 */
using Data.Services.Contract;
using Data.Utility;
using Data.Utility.Helpers;
using Data.Utility.Templates;
using Database;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Models.Dto.Otp;
using Models.Utility.Constants;

namespace Data.Services.Implementation;

public class OtpManagerService : IOtpManagerService
{
    private readonly IJwtService _jwtToken;
    private readonly ApplicationDbContext _context;
    private readonly IOtpCodeService _otpCodeService;
    private readonly IEmailServices _emailServices;
    private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
    private readonly Microsoft.Extensions.Logging.ILogger<OtpManagerService> _logger;
    public OtpManagerService(IJwtService jwtToken,
        ApplicationDbContext context,
        IOtpCodeService otpCodeService,
        IEmailServices emailServices,
        Microsoft.Extensions.Configuration.IConfiguration configuration,
        Microsoft.Extensions.Logging.ILogger<OtpManagerService> logger)
    {
        _jwtToken = jwtToken;
        _context = context;
        _otpCodeService = otpCodeService;
        _emailServices = emailServices;
        _configuration = configuration;
        _logger = logger;
    }

    public async Task<ResponseType> SendOtpAsync(SendOtpRequest request)
    {
        try
        {
            var userId = _jwtToken.ExtractUserId();
            if (string.IsNullOrEmpty(userId))
                return new ResponseType { StatusCode = StatusCodes.Status401Unauthorized, Message = "There is no active user session found. Please log in to continue." };
            var user = await _context.Users.Where(u => u.Id == userId).FirstOrDefaultAsync();
            if (user == null)
                return new ResponseType { StatusCode = StatusCodes.Status401Unauthorized, Message = "There is no active user session found. Please log in to continue." };
            // MFA codes expire after 1 minute; password-reset and every other type expire after 5
            // minutes.
            var expiresIn = request.OtpType == OtpType.MFAOTP ? TimeSpan.FromMinutes(1) : TimeSpan.FromMinutes(5);
            var otpCode = await _otpCodeService.GenerateAsync(userId, request.TargetType, request.OtpType, expiresIn);
            // GenerateAsync has already saved the code; this save stores UpdatedAt only if this
            // service's context is the one tracking otpCode.
            otpCode.UpdatedAt = DateTime.UtcNow;
            await _context.SaveChangesAsync();
            if (request.TargetType == OtpTargetType.Email)
            {
                string subject = string.Empty;
                string emailBody = string.Empty;
                // All three branches fill the same template with the code and the trimmed full
                // name; only the subject differs. Trimming drops the stray space when the first or
                // last name is empty.
                switch (otpCode.Type)
                {
                    case OtpType.MFAOTP:
                        subject = "MFA Verification Code";
                        emailBody = TwoFactorOtp.EmailTemplate(_configuration)
                            .Replace("[[otpcode]]", otpCode.Code)
                            .Replace("[[username]]", (user.FirstName + " " + user.LastName).Trim());
                        break;
                    case OtpType.PasswordReset:
                        subject = "OTP CODE FOR RESET";
                        emailBody = TwoFactorOtp.EmailTemplate(_configuration)
                            .Replace("[[otpcode]]", otpCode.Code)
                            .Replace("[[username]]", (user.FirstName + " " + user.LastName).Trim());
                        break;
                    default:
                        subject = "OTP Verification Code";
                        emailBody = TwoFactorOtp.EmailTemplate(_configuration)
                            .Replace("[[otpcode]]", otpCode.Code)
                            .Replace("[[username]]", (user.FirstName + " " + user.LastName).Trim());
                        break;
                }
                // A user with no email passes an empty address to the sender.
                await _emailServices.SendEmailAsync(user.Email ?? string.Empty, subject, emailBody);
            }

            // The same 200 response is returned for every target type.
            return new ResponseType()
            {
                StatusCode = StatusCodes.Status200OK,
                Message = "An OTP code has been sent to your email address"
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error in OtpManagerService: {Message}", ex.Message);
            return new ResponseType { StatusCode = StatusCodes.Status500InternalServerError, Message = ex.InnerException?.Message ?? ex.Message };
        }
    }

    public async Task<ResponseType> VerifyOtpAsync(VerifyOtpRequest request)
    {
        try
        {
            var userId = _jwtToken.ExtractUserId();
            if (string.IsNullOrEmpty(userId))
                return new ResponseType { StatusCode = StatusCodes.Status401Unauthorized, Message = "There is no active user session found. Please log in to continue." };
            var user = await _context.Users.Where(u => u.Id == userId).FirstOrDefaultAsync();
            if (user == null)
                return new ResponseType { StatusCode = StatusCodes.Status401Unauthorized, Message = "There is no active user session found. Please log in to continue." };
            // No match, an already used code and an expired code all come back false, so each
            // gives the same 400. Success answers 202.
            var isValid = await _otpCodeService.VerifyAsync(userId, request.TargetType, request.OtpType, request.OtpCode);

            if (!isValid)
            {
                return new ResponseType { StatusCode = StatusCodes.Status400BadRequest, Message = "The provided OTP code is invalid!" };
            }
            return new ResponseType { StatusCode = StatusCodes.Status202Accepted, Message = "OTP code has been verified successfully!" };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error in OtpManagerService: {Message}", ex.Message);
            return new ResponseType { StatusCode = StatusCodes.Status500InternalServerError, Message = ex.InnerException?.Message ?? ex.Message };
        }
    }

    public async Task<ResponseType> MarkMfaVerifiedAsync()
    {
        try
        {
            var userId = _jwtToken.ExtractUserId();
            if (string.IsNullOrEmpty(userId))
                return new ResponseType { StatusCode = StatusCodes.Status401Unauthorized, Message = "There is no active user session found. Please log in to continue." };
            var user = await _context.Users.Where(u => u.Id == userId).FirstOrDefaultAsync();
            if (user == null)
                return new ResponseType { StatusCode = StatusCodes.Status401Unauthorized, Message = "There is no active user session found. Please log in to continue." };
            // The timestamp is stored in UTC.
            user.LastMfaVerifiedAt = DateTime.UtcNow;
            await _context.SaveChangesAsync();
            return new ResponseType { StatusCode = StatusCodes.Status200OK, Message = "MFA verification timestamp updated successfully." };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error in OtpManagerService: {Message}", ex.Message);
            return new ResponseType { StatusCode = StatusCodes.Status500InternalServerError, Message = ex.InnerException?.Message ?? ex.Message };
        }
    }
}
