/*
 * Serves user-profile operations over the unit of work: it lists cover images grouped by kind,
 * upserts a user's social links, sets the profile picture and cover, and edits the multi-factor
 * and auto-logout settings stored on user rows. Most mutating methods load the user by id, change
 * tracked entity fields, then call UnitOfWork.SaveChangesAsync to persist them. Methods returning
 * bool let exceptions propagate, while the ResponseType methods catch every exception and turn it
 * into a 500 response carrying the message. An uploaded photo goes through the file service and is
 * recorded via the attachment service before the user row is saved.
 */
using AutoMapper;
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Utility;
using Data.Utility.Constants;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Models.Dto;
using Models.VM;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Mail;
using Attachments = Models.DB.Attachments;

namespace Data.Services.Implementation
{
    /// <summary>
    /// UnitOfWork and Mapper are used here without being declared in this class, so they come from
    /// BaseService; changes reach the database only when a method calls SaveChangesAsync.
    /// </summary>
    public class ProfileService : BaseService, IProfileService
    {
        /// <summary>
        /// Writes uploaded photo content and returns the stored path that UpdateProfileImg records.
        /// </summary>
        private readonly IFileService fileService;
        private readonly IAttachmentService attachmentService;
        /// <summary>
        /// Supplies ApiBaseUrl, which is prefixed onto stored cover-image paths to form the
        /// returned paths.
        /// </summary>
        private readonly IConfiguration configuration;


        public ProfileService(IFileService fileService, IAttachmentService attachmentService, IConfiguration configuration)
        {
            this.fileService = fileService;
            this.attachmentService = attachmentService;
            this.configuration = configuration;
        }

        /// <summary>
        /// Groups cover images into exactly three buckets, Gradient, Texture and Solid, in that
        /// order; rows whose ImageType matches none of these exact, case-sensitive strings are left
        /// out, and a bucket with no matches holds an empty array.
        /// </summary>
        public IEnumerable<CoverImagesWithType> GetAllCoverImages()
        {
            // Loaded once and then filtered three times by the Where clauses below.
            var data = UnitOfWork.CoverImages.GetAll();
            List<CoverImagesWithType> lstData = new List<CoverImagesWithType>
            {
                new CoverImagesWithType
                {
                    // Path is built as ApiBaseUrl + "/" + stored path, so a base of B and a stored
                    // path of covers/a.png yields B/covers/a.png; a missing ApiBaseUrl leaves just
                    // /covers/a.png.
                    ImageType = "Gradient",
                    Images = data.Where(x => x.ImageType.Equals("Gradient")).Select(x => new CoverImagesDto
                    {
                        Id = x.Id,
                        Path = configuration["ApiBaseUrl"] + "/" + x.Path,
                        Color = x.Color,
                        ImageType = x.ImageType
                    }).ToArray()
                },
                new CoverImagesWithType
                {
                    ImageType = "Texture",
                    Images = data.Where(x => x.ImageType.Equals("Texture")).Select(x => new CoverImagesDto
                    {
                        Id = x.Id,
                        Path = configuration["ApiBaseUrl"] + "/" + x.Path,
                        Color = x.Color,
                        ImageType = x.ImageType
                    }).ToArray()
                },
                 new CoverImagesWithType
                {
                    ImageType = "Solid",
                    Images = data.Where(x => x.ImageType.Equals("Solid")).Select(x => new CoverImagesDto
                    {
                        Id = x.Id,
                        Path = configuration["ApiBaseUrl"] + "/" + x.Path,
                        Color = x.Color,
                        ImageType = x.ImageType
                    }).ToArray()
                }
            };
            return lstData;
        }

        /// <summary>
        /// Upserts the single social-links row keyed by userId: creates it from the mapped DTO when
        /// none exists, otherwise overwrites the link fields in place.
        /// </summary>
        public async Task<bool> AddNUpdateSocialLinks(UserSocialLinksDto dto, string userId)
        {
            var isAlreadyCreated = await UnitOfWork.UserSocialLinks.Get(x => x.UserId.Equals(userId));
            if (isAlreadyCreated == null)
            {
                var mapData = Mapper.Map<Models.DB.Users.UserSocialLinks>(dto);
                // Set after mapping so the new row belongs to the caller's userId regardless of
                // what the DTO carried.
                mapData.UserId = userId;
                UnitOfWork.UserSocialLinks.Add(mapData);
            }
            else
            {
                // Only these four fields change on an existing row.
                isAlreadyCreated.WebLink = dto.WebLink;
                isAlreadyCreated.FacebookLink = dto.FacebookLink;
                isAlreadyCreated.TwitterLink = dto.TwitterLink;
                isAlreadyCreated.LinkedInLink = dto.LinkedInLink;
                UnitOfWork.UserSocialLinks.Update(isAlreadyCreated);

            }

            // Both branches share this one save, so the result reports the insert or the update.
            return await UnitOfWork.SaveChangesAsync();
        }

        /// <summary>
        /// Replaces the user's profile picture with a newly uploaded file stored under
        /// serverPath/uploads.
        /// </summary>
        public async Task<bool> UpdateProfileImg(ProfileImgVM vm, string serverPath, string userId)
        {
            // The user is checked before uploading, so a missing user fails without a file being
            // written.
            var user = await UnitOfWork.User.Get(x => x.Id.Equals(userId));
            if (user == null)
            {
                throw new Exception(ExceptionErrors.UserNotFound);
            }

            // The returned path is what gets recorded both as an attachment and as the user's
            // ProfileImage.
            var filePath = await fileService.Upload(vm.Photo, Path.Combine(serverPath, "uploads"));
            await attachmentService.Add(new Attachments { Path = filePath });
            // The previous ProfileImage path is overwritten.
            user.ProfileImage = filePath;
            return await UnitOfWork.SaveChangesAsync();
        }

        /// <summary>
        /// Points the user at an existing cover image by id; both the user and the cover row must
        /// exist or an exception is thrown.
        /// </summary>
        public async Task<bool> UpdateProfileCover(ProfileCoverVM vm, string userId)
        {
            var user = await UnitOfWork.User.Get(x => x.Id.Equals(userId));
            if (user == null)
            {
                throw new Exception(ExceptionErrors.UserNotFound);
            }
            // Used only as an existence check; the cover row itself is not modified.
            var attachment = await UnitOfWork.CoverImages.Get(x => x.Id == vm.CoverPhoto);
            if (attachment == null)
            {
                throw new Exception("Cover Image not found");
            }
            // Tracks whether the id actually changed so an unchanged selection skips the save.
            var updated = false;
            if (user.CoverImagesId != vm.CoverPhoto)
            {
                updated = true;
                user.CoverImagesId = vm.CoverPhoto;
            }

            // Short-circuits: when the cover id was already set, returns true without saving;
            // otherwise returns the save result. For example, CoverImagesId 3 and CoverPhoto 3
            // give true with no save.
            return !updated || await UnitOfWork.SaveChangesAsync();
        }

        /// <summary>
        /// Sets Is2FaEnabled on the given user and on every user whose ParentId equals that user's
        /// id, then saves; only direct children are matched, not their own children.
        /// </summary>
        public async Task<ResponseType> ToggleEnforcedMfa(ToggleMfaRequest request)
        {
            try
            {
                var user = await UnitOfWork.User.Get(x => x.Id.Equals(request.userId));
                if (user == null)
                {
                    throw new Exception(ExceptionErrors.UserNotFound);
                }

                user.Is2FaEnabled = request.IsMfa;

                // Queried after the parent flag is set but before any save, so the parent and
                // child changes are persisted together by the saves that follow.
                var childrenUserList = await UnitOfWork.User.GetQueryable(query => query.ParentId == user.Id).ToListAsync();
                if (childrenUserList.Count > 0)
                {
                    foreach (var childUser in childrenUserList)
                    {
                        childUser.Is2FaEnabled = request.IsMfa;
                    }
                    await UnitOfWork.SaveChangesAsync();
                }
                await UnitOfWork.SaveChangesAsync();
                // The message mentions all users whether or not any children were found.
                return new ResponseType() { StatusCode = 200, Message = request.IsMfa ? "You have successfully turned on the MFA for all users!" : "You have successfully turned off the MFA for all users!" };
            }
            catch (Exception ex)
            {
                // Any failure, including the missing-user exception above, becomes a 500 with the
                // exception message rather than a 404.
                return new ResponseType() { StatusCode = 500, Message = ex.Message };
            }
        }

        /// <summary>
        /// Marks admin MFA as configured; this flag is separate from Is2FaEnabled, which
        /// ToggleEnforcedMfa and Update2FaEnabledAsync change.
        /// </summary>
        public async Task<ResponseType> EnableMfa(EnableDisableMfaRequest request)
        {
            try
            {
                var user = await UnitOfWork.User.Get(x => x.Id.Equals(request.userId));
                if (user == null)
                {
                    throw new Exception(ExceptionErrors.UserNotFound);
                }

                user.IsAdmin2FaConfigured = true;
                await UnitOfWork.SaveChangesAsync();
                return new ResponseType() { StatusCode = 200, Message = "You have successfully enabled the MFA" };
            }
            catch (Exception ex)
            {
                return new ResponseType() { StatusCode = 500, Message = ex.Message };
            }
        }

        /// <summary>
        /// Mirror of EnableMfa that clears IsAdmin2FaConfigured, with the same 500 on a missing
        /// user.
        /// </summary>
        public async Task<ResponseType> DisableMfa(EnableDisableMfaRequest request)
        {
            try
            {
                var user = await UnitOfWork.User.Get(x => x.Id.Equals(request.userId));
                if (user == null)
                {
                    throw new Exception(ExceptionErrors.UserNotFound);
                }

                user.IsAdmin2FaConfigured = false;
                await UnitOfWork.SaveChangesAsync();
                return new ResponseType() { StatusCode = 200, Message = "You have successfully disabled the MFA" };
            }
            catch (Exception ex)
            {
                return new ResponseType() { StatusCode = 500, Message = ex.Message };
            }
        }

        /// <summary>
        /// Sets Is2FaEnabled on the users whose ids appear in UserIdList; unknown ids are skipped,
        /// so a list of three ids with one match updates that one and still returns 200.
        /// </summary>
        public async Task<ResponseType> Update2FaEnabledAsync(Update2FaEnabledRequest request)
        {
            try
            {
                var childrenUserList = await UnitOfWork.User.GetQueryable(query => request.UserIdList.Contains(query.Id)).ToListAsync();
                // A 404 is returned only when none of the ids match.
                if (childrenUserList == null || childrenUserList.Count == 0)
                {
                    return new ResponseType
                    {
                        StatusCode = 404,
                        Message = "User not found."
                    };
                }

                foreach (var childUser in childrenUserList)
                {
                    childUser.Is2FaEnabled = request.Is2FaEnabled;
                }

                await UnitOfWork.SaveChangesAsync();

                return new ResponseType
                {
                    StatusCode = 200,
                    Message = request.Is2FaEnabled
                        ? "You have successfully enabled 2FA for the user."
                        : "You have successfully disabled 2FA for the user."
                };
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, surfacing the wrapped cause when the
                // thrown exception wraps one.
                return new ResponseType
                {
                    StatusCode = 500,
                    Message = ex.InnerException?.Message ?? ex.Message
                };
            }
        }



        /// <summary>
        /// Chooses between two fixed MFA session presets; the stored hour and minute come only from
        /// the preset, never from the request.
        /// </summary>
        public async Task<ResponseType> ConfigureMfaSessionAsync(ConfigureMfaSessionRequest request)
        {
            try
            {
                var user = await UnitOfWork.User.Get(x => x.Id.Equals(request.userId));
                if (user == null)
                {
                    throw new Exception(ExceptionErrors.UserNotFound);
                }

                // Zero selects Ask; any other value, not only one, selects Custom.
                if (request.TimeoutType == 0)
                {
                    user.MfaTimeoutType = TimeoutTypeEnum.Ask;
                    // Hours and minutes are stored as strings: Ask stores 24 and 0, Custom stores
                    // 0 and 0.
                    user.MfaTimeoutHour = "24";
                    user.MfaTimeoutMinutes = "0";
                }
                else
                {
                    user.MfaTimeoutType = TimeoutTypeEnum.Custom;
                    user.MfaTimeoutHour = "0";
                    user.MfaTimeoutMinutes = "0";
                }

                await UnitOfWork.SaveChangesAsync();
                return new ResponseType()
                {
                    StatusCode = 200,
                    Message = "MFA session timeout setting updated successfully!"
                };
            }
            catch (Exception ex)
            {
                return new ResponseType()
                {
                    StatusCode = 500,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Sets the inactivity logout mode; Custom also stores the requested hour and minute as
        /// strings.
        /// </summary>
        public async Task<ResponseType> ConfigureLogoutSessionAsync(ConfigureLogoutSessionRequest request)
        {
            try
            {
                var user = await UnitOfWork.User.Get(x => x.Id.Equals(request.userId));
                if (user == null)
                {
                    throw new Exception(ExceptionErrors.UserNotFound);
                }

                // Zero maps to Default and every other value to Custom.
                user.LogoutTimeoutType = request.LogoutTimeoutType == 0 ?
                    LogoutTimeoutTypeEnum.Default : LogoutTimeoutTypeEnum.Custom;

                // Cleared first so Default, or any switch away from Custom, keeps no earlier hour
                // and minute values.
                user.LogoutTimeoutHour = null;
                user.LogoutTimeoutMinute = null;

                // Hour and minute are copied only for exactly 1, so a type of 2 yields Custom with
                // both left null; a null Hour or Minute also stays null, while Hour 1 and Minute
                // 30 store "1" and "30".
                if (request.LogoutTimeoutType == 1)
                {
                    user.LogoutTimeoutHour = request.Hour?.ToString();
                    user.LogoutTimeoutMinute = request.Minute?.ToString();
                }

                await UnitOfWork.SaveChangesAsync();

                return new ResponseType()
                {
                    StatusCode = 200,
                    Message = "Auto logout (for inactivity) settings updated successfully!"
                };
            }
            catch (Exception ex)
            {
                return new ResponseType()
                {
                    StatusCode = 500,
                    Message = ex.Message
                };
            }
        }


        /// <summary>
        /// Stamps LastMfaVerifiedAt after an MFA check; unlike the other MFA methods, a missing
        /// user yields a 404 instead of a 500.
        /// </summary>
        public async Task<ResponseType> VerifyMfaCompleteAsync(string userId)
        {
            try
            {
                var user = await UnitOfWork.User.Get(x => x.Id.Equals(userId));
                if (user == null)
                {
                    return new ResponseType
                    {
                        StatusCode = 404,
                        Message = "User not found."
                    };
                }

                // Stored in UTC, so the value does not depend on the server's local time zone.
                user.LastMfaVerifiedAt = DateTime.UtcNow;

                await UnitOfWork.SaveChangesAsync();

                return new ResponseType
                {
                    StatusCode = 200,
                    Message = "MFA verification marked as complete."
                };
            }
            catch (Exception ex)
            {
                return new ResponseType
                {
                    StatusCode = 500,
                    Message = ex.InnerException?.Message ?? ex.Message
                };
            }
        }



    }
}
