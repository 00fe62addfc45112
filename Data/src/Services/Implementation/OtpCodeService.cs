/*
 * Creates and checks one-time codes stored directly through ApplicationDbContext. GenerateAsync
 * saves a new random code with an expiry measured from the current UTC time. VerifyAsync finds the
 * newest unused code matching user, target, type and code, rejects it if expired, and otherwise
 * marks it used so it cannot pass again.
 */
using Database;
using Models.DB;
using Models.Utility;
using Models.Utility.Constants;
using Data.Services.Contract;
using Microsoft.EntityFrameworkCore;
using System.Security.Cryptography;

namespace Data.Services.Implementation;

public class OtpCodeService : IOtpCodeService
{

    private readonly ApplicationDbContext _context;

    public OtpCodeService(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<OtpCode> GenerateAsync(string userId, OtpTargetType target, OtpType type, TimeSpan expiresIn)
    {
        // The upper bound of GetInt32 is exclusive, so codes run from 100000 to 999998 and always
        // have six digits.
        var code = RandomNumberGenerator.GetInt32(100000, 999999).ToString(); // 6-digit

        var otp = new OtpCode
        {
            Id = Guid.NewGuid(),
            Code = code,
            Target = target,
            Type = type,
            ExpiresAt = DateTime.UtcNow.Add(expiresIn),
            UserId = userId,
            CreatedAt = DateTime.UtcNow
        };

        _context.OtpCodes.Add(otp);
        await _context.SaveChangesAsync();

        return otp;
    }

    public async Task<bool> VerifyAsync(string userId, OtpTargetType target, OtpType type, string code)
    {
        // Ordering by CreatedAt picks the most recent row when the same code was issued to the
        // user more than once.
        var otp = await _context.OtpCodes
            .Where(o => o.Target == target && o.Type == type && o.Code == code && !o.IsUsed && o.UserId == userId)
            .OrderByDescending(o => o.CreatedAt)
            .FirstOrDefaultAsync();

        if (otp == null || otp.IsExpired())
        {
            return false;
        }

        // Once saved as used, the code is excluded by the IsUsed filter above from any later
        // verification.
        otp.MarkAsUsed();
        otp.UpdatedAt = DateTime.UtcNow;
        await _context.SaveChangesAsync();
        return true;
    }



}
