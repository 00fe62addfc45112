using Models.Dto;

namespace Data.Services.Contract
{
    public interface IJwtService
    {
        /// <summary>
        /// Builds a signed token from the supplied claim data.
        /// </summary>
        string GenerateJwtToken(JwtToken jwtToken);
        /// <summary>
        /// Blocked tokens are the ones ITokenValidationService reports as blacklisted.
        /// </summary>
        Task AddBlockList(string token);
        Task<string> GetJwt(string userId);
        string ExtractUserId();
        string ExtractTimezone();
        string ExtractDateFormat();
        string ExtractTimeFormat();
    }
}
