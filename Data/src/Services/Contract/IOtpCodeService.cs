/*
 * Declares one-time codes scoped by user, target and type: generation with an expiry span, and
 * verification of a submitted code against the same three keys.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;
using Models.DB.Users;
using Models.DB;
using Models.Utility.Constants;

namespace Data.Services.Contract
{
    public interface IOtpCodeService
    {
        Task<OtpCode> GenerateAsync(string userId, OtpTargetType target, OtpType type, TimeSpan expiresIn);
        Task<bool> VerifyAsync(string userId, OtpTargetType target, OtpType type, string code);
    }
}
