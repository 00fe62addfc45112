/*
 * Serves the current request's user claims as plain strings and keeps a process-wide set of
 * revoked raw tokens. AddBlockList fills the set and token validation asks IsTokenBlacklisted, so
 * a token stays rejected only while this process runs.
 */
using Data.Services.Contract;
using Data.Utility.Constants;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace Data.Services.Implementation
{
    /// <summary>
    /// Reads the caller's claims and keeps the block list of tokens that may no longer be used.
    /// </summary>
    public class JwtService : IJwtService, ITokenValidationService
    {
        /// <summary>
        /// Static, so every instance and every request share one set; the byte value is unused and
        /// only the keys matter.
        /// </summary>
        private static readonly ConcurrentDictionary<string, byte> blockList = new();
        private readonly IHttpContextAccessor httpContextAccessor;

        public JwtService(IHttpContextAccessor httpContextAccessor)
        {
            this.httpContextAccessor = httpContextAccessor;
        }

        public Task AddBlockList(string token)
        {
            // TryAdd ignores a token that is already listed.
            blockList.TryAdd(token, 0);
            return Task.CompletedTask;
        }

        public bool IsTokenBlacklisted(SecurityToken jwtToken)
        {
            // Compares the encoded form the token arrived in; any token type other than these two
            // yields null and is never reported as blocked.
            var raw = jwtToken switch
            {
                JsonWebToken token => token.EncodedToken,
                JwtSecurityToken token => token.RawData,
                _ => null
            };
            return raw != null && blockList.ContainsKey(raw);
        }

        public string ExtractUserId() => Claim(ClaimTypes.NameIdentifier);

        public string ExtractTimezone() => Claim(CustomClaimTypes.Timezone);

        public string ExtractDateFormat() => Claim(CustomClaimTypes.DateFormat);

        public string ExtractTimeFormat() => Claim(CustomClaimTypes.TimeFormat);

        /// <summary>
        /// Empty string, not null, when there is no HttpContext or the claim is absent.
        /// </summary>
        private string Claim(string type) => httpContextAccessor.HttpContext?.User.FindFirst(type)?.Value ?? "";
    }
}
