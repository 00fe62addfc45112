/*
 * Declares request-object based OTP sending and verifying, plus marking MFA verified, each
 * returning a ResponseType.
 */
using Data.Utility;
using Models.Dto.Otp;
using Models.DB.Roles;
using Models.DB.Users;
using Microsoft.AspNetCore.Identity;

namespace Data.Services.Contract
{
    public interface IOtpManagerService
    {
        Task<ResponseType> SendOtpAsync(SendOtpRequest request);
        Task<ResponseType> VerifyOtpAsync(VerifyOtpRequest request);
        /// <summary>
        /// Takes no arguments, unlike the send and verify calls.
        /// </summary>
        Task<ResponseType> MarkMfaVerifiedAsync();
    }
}
