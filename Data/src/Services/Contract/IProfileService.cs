/*
 * Declares profile updates for social links, image and cover, a cover image listing, and MFA and
 * session settings.
 */
using Models;
using Models.Dto;
using Models.VM;
using Data.Utility;

namespace Data.Services.Contract
{
    public interface IProfileService
    {
        Task<bool> AddNUpdateSocialLinks(UserSocialLinksDto dto, string userId);
        /// <summary>
        /// Takes a server path alongside the view model, unlike the cover update.
        /// </summary>
        Task<bool> UpdateProfileImg(ProfileImgVM vm, string serverPath, string userId);
        IEnumerable<CoverImagesWithType> GetAllCoverImages();
        Task<bool> UpdateProfileCover(ProfileCoverVM vm, string userId);
        /// <summary>
        /// The MFA and session calls each take a request object and return a ResponseType rather
        /// than a bool.
        /// </summary>
        Task<ResponseType> ToggleEnforcedMfa(ToggleMfaRequest request);
        Task<ResponseType> EnableMfa(EnableDisableMfaRequest request);
        Task<ResponseType> DisableMfa(EnableDisableMfaRequest request);
        Task<ResponseType> Update2FaEnabledAsync(Update2FaEnabledRequest request);
        Task<ResponseType> ConfigureMfaSessionAsync(ConfigureMfaSessionRequest request);
        Task<ResponseType> ConfigureLogoutSessionAsync(ConfigureLogoutSessionRequest request);
        /// <summary>
        /// Takes only a user id, unlike the other MFA calls.
        /// </summary>
        Task<ResponseType> VerifyMfaCompleteAsync(string userId);
    }
}
