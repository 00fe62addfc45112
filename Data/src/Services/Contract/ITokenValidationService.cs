/*
 * Declares a check of whether a security token is on a block list.
 */
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;

namespace Data.Services.Contract
{
    public interface ITokenValidationService
    {
        bool IsTokenBlacklisted(SecurityToken jwtToken);
    }
}
