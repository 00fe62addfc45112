/*
 * Serves the signed-in user's own profile over HTTP. It reads the profile, edits personal and
 * organization details, changes the password, replaces the profile image and cover, and passes MFA
 * and session settings on to the profile service. Each action works on the caller identified by
 * the base controller's UserId, loading that user through the auth service, the Identity user
 * manager or the database context. Get combines the user's record with its tenant and, for users
 * outside the admin and entity roles, with the MFA and logout settings of the account found under
 * UserIdOrParentId, then works out whether MFA is due. Update saves the user fields before the
 * optional password change, so a failing password step leaves those saved fields in place.
 */
using System.Collections.Generic;
using AutoMapper;
using Data;
using Data.Business;
using Data.Business.Contract;
using Data.Services;
using Data.Services.Contract;
using Data.Utility;
using Data.Utility.Constants;
using Database;
using TallaNo.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using Models;
using Models.DB;
using Models.DB.Users;
using Models.Dto;
using Models.VM;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static Data.Utility.Constants.ExceptionErrors;
using Microsoft.Extensions.Hosting;

namespace TallaNo.Controllers;

/// <summary>
/// Every action needs an authenticated caller, and all routes sit under api/profile.
/// </summary>
[Route("api/profile")]
[Authorize]
public class ProfileController : BaseController
{
    private readonly UserManager<User> userManager;
    private readonly IAuthService authService;
    private readonly ITenantService tenantService;
    private readonly IGoogleCloudStorageService googleCloudStorageService;
    private readonly IEntityService entityService;
    private readonly IMapper mapper;
    private readonly IProfileService profileService;
    private readonly IHostEnvironment hostEnvironment;
    /// <summary>
    /// Used directly only by Get, to load the account whose MFA and logout settings a non-parent
    /// user is shown.
    /// </summary>
    private readonly ApplicationDbContext _context;

    public ProfileController(UserManager<User> userManager,
                             IAuthService authService,
                             ITenantService tenantService,
                             IGoogleCloudStorageService googleCloudStorageService,
                             IEntityService entityService,
                             IMapper mapper,
                             IProfileService profileService,
                             IHostEnvironment hostEnvironment,
                             ApplicationDbContext context)
    {
        this.userManager = userManager;
        this.authService = authService;
        this.tenantService = tenantService;
        this.googleCloudStorageService = googleCloudStorageService;
        this.entityService = entityService;
        this.mapper = mapper;
        this.profileService = profileService;
        this.hostEnvironment = hostEnvironment;
        this._context = context;
    }

    [HttpGet]
    [Route("cover-images")]
    public IActionResult GetProfileCovers()
    {
        // The service is called without the caller's id, so every user gets the same list.
        IEnumerable<CoverImagesWithType> details = profileService.GetAllCoverImages();
        return Ok(new ResponseModel { StatusCode = 200, Data = details });
    }

    [HttpGet]
    [Route("")]
    public async Task<IActionResult> Get()
    {
        // The organization fields below read user.Tenant members directly, so this lookup has to
        // bring the tenant with it.
        User? user = await this.authService.GetUser(this.UserId);
        if (user == null)
        {
            return this.BadRequest(ExceptionErrors.UserNotFound);
        }

        // RoleName comes from the base controller, and both the admin and the entity role count as
        // parent accounts here and in isParent below.
        string role = RoleName;

        var profile = new ProfileVM
        {
            FirstName = user.FirstName,
            LastName = user.LastName,
            JobTitle = user.JobTitle,
            Phone = user.PhoneNumber,
            CountryCode = user.CountryCode,
            Email = user.Email,
            NotificationByEmail = user.NotificationByEmail,
            NotificationByMobile = user.NotificationByMobile,
            IsAdmin = role.Equals(RolesConstant.AdminRole) || role.Equals(RolesConstant.EntityRole),
            Is2FaEnabled = user.Is2FaEnabled,
            IsAdmin2FaConfigured = user.IsAdmin2FaConfigured,
            IsTwoFactorEnabled = user.IsTwoFactorEnabled,
            MfaTimeoutType = user.MfaTimeoutType.ToString().ToLower(),
            MfaTimeout = user.MfaTimeout,
            MfaTimeoutHour = user.MfaTimeoutHour,
            MfaTimeoutMinutes = user.MfaTimeoutMinutes,
            LastMfaVerifiedAt = user.LastMfaVerifiedAt,
            LastAccessAt = user.LastAccessAt,
            LogoutTimeoutHour = user.LogoutTimeoutHour,
            LogoutTimeoutMinute = user.LogoutTimeoutMinute,
            LogoutTimeoutType = user.LogoutTimeoutType.ToString().ToLower(),

            // organization properties
            OrganizationName = user.Tenant.Name ?? "",
            OrganizationIndustry = user.Tenant.Industry,
            CustomOrganizationIndustry = user.Tenant.CustomOrganizationIndustry ?? "",
            OrganizationNoOfEmployees = user.Tenant.NumberOfEmployees,
            OrganizationNoOfExpectedUsers = user.Tenant.NumberOfUsers,
            OrganizationPhone = user.Tenant.Phone,
            OrganizationCountryCode = user.Tenant.CountryCode,
            OrganizationAddress = user.Tenant.Address,
            OrganizationCity = user.Tenant.City,
            OrganizationState = user.Tenant.State,
            OrganizationZipCode = user.Tenant.ZipCode,
            OrganizationCountry = user.Tenant.Country,
            OrganizationWebsite = user.Tenant.CompanyWebsite
        };

        bool isParent = role.Equals(RolesConstant.AdminRole) || role.Equals(RolesConstant.EntityRole);

        User? adminOrEntityRole = null;
        if (!isParent)
        {
            // A non-parent user's MFA and logout values are overwritten by those of the account at
            // UserIdOrParentId. If no such account is found, the user's own values stay in the
            // profile.
            adminOrEntityRole = await this._context.Users.Where(q => q.Id == this.UserIdOrParentId).FirstOrDefaultAsync();
            if (adminOrEntityRole != null)
            {
                profile.IsAdmin2FaConfigured = adminOrEntityRole.IsAdmin2FaConfigured;
                profile.MfaTimeoutType = adminOrEntityRole.MfaTimeoutType.ToString().ToLower();
                profile.MfaTimeout = adminOrEntityRole.MfaTimeout;
                profile.MfaTimeoutHour = adminOrEntityRole.MfaTimeoutHour;
                profile.MfaTimeoutMinutes = adminOrEntityRole.MfaTimeoutMinutes;
                profile.LogoutTimeoutHour = adminOrEntityRole.LogoutTimeoutHour;
                profile.LogoutTimeoutMinute = adminOrEntityRole.LogoutTimeoutMinute;
                profile.LogoutTimeoutType = adminOrEntityRole.LogoutTimeoutType.ToString().ToLower();
            }
        }

        // Parents are always reported as due. Any other user is due only when they have 2FA
        // enabled and the timeout type is Ask or Custom. Every other type leaves the value false.
        bool isMfaDue = false;
        if (isParent)
        {
            isMfaDue = true;
        }
        else
        {
            // Agents or normal employees: consider both user and admin/entity settings
            var mfaSettingsSource = isParent ? user : adminOrEntityRole;
            // When no parent account was found, the type falls back to Ask.
            var timeoutType = mfaSettingsSource?.MfaTimeoutType ?? TimeoutTypeEnum.Ask;

            if (user.Is2FaEnabled || isParent)
            {
                // Under Ask, MFA falls due 24 hours after the last verification. Verified 23.5
                // hours ago gives false, 24 hours or more gives true, and never verified gives
                // true.
                if (timeoutType == TimeoutTypeEnum.Ask)
                {
                    // MFA should always be checked at login
                    if (user.LastMfaVerifiedAt.HasValue)
                    {
                        // Check if MFA verification is older than 24 hours
                        isMfaDue = (DateTime.UtcNow - user.LastMfaVerifiedAt.Value).TotalHours >= 24;
                    }
                    else
                    {
                        isMfaDue = true;
                    }
                }
                else if (timeoutType == TimeoutTypeEnum.Custom)
                {
                    // Custom always reports due here. The hour and minute values are only handed
                    // to the client in the profile.
                    isMfaDue = true;
                }
            }
        }

        profile.IsMfaDue = isMfaDue;

        return Ok(new ResponseModel { StatusCode = 200, Title = string.Empty, Data = profile });
    }

    [HttpPut]
    [Route("")]
    public async Task<IActionResult> Update(ProfileVM vm)
    {
        // Loaded through the Identity user manager, so the same instance can be saved with
        // UpdateAsync below.
        User? user = await this.userManager.FindByIdAsync(this.UserId);
        if (user == null)
        {
            return this.BadRequest(new ResponseModel { StatusCode = 400, Title = ExceptionErrors.UserNotFound, Data = false });
        }

        // FirstName is required - validate it first
        if (!string.IsNullOrEmpty(vm.FirstName) && !string.IsNullOrWhiteSpace(vm.FirstName))
        {
            user.FirstName = vm.FirstName;
        }
        else
        {
            // A blank first name, including one made only of whitespace, rejects the request
            // before anything is saved.
            return BadRequest(new ResponseModel { StatusCode = 400, Errors = "First name cannot be empty" });
        }

        // LastName is optional
        if (!string.IsNullOrEmpty(vm.LastName) && !string.IsNullOrWhiteSpace(vm.LastName))
        {
            // The optional fields follow one rule: a null, empty or whitespace value keeps the
            // stored value, so this endpoint cannot clear them.
            user.LastName = vm.LastName;
        }

        if (!string.IsNullOrEmpty(vm.JobTitle) && !string.IsNullOrWhiteSpace(vm.JobTitle))
        {
            user.JobTitle = vm.JobTitle;
        }

        if (!string.IsNullOrEmpty(vm.Phone) && !string.IsNullOrWhiteSpace(vm.Phone))
        {
            user.PhoneNumber = vm.Phone;
        }

        if (!string.IsNullOrEmpty(vm.CountryCode) && !string.IsNullOrWhiteSpace(vm.CountryCode))
        {
            user.CountryCode = vm.CountryCode;
        }

        if (!string.IsNullOrEmpty(vm.Email) && !string.IsNullOrWhiteSpace(vm.Email))
        {
            user.Email = vm.Email;
        }

        // Only update social links if they are provided and not null
        if (vm.UserSocialLinks != null)
        {
            // Social links are written through the profile service at this point, before the role
            // checks and the user save. A later 400 response therefore does not undo them.
            await this.profileService.AddNUpdateSocialLinks(vm.UserSocialLinks, UserId);
        }

        // Roles are read from Identity here, not from RoleName as in Get. Admins edit the tenant,
        // the entity role hands the view model to the entity service, and other roles change only
        // user fields.
        IList<string> userRoles = await this.userManager.GetRolesAsync(user);
        if (userRoles.Contains(RolesConstant.AdminRole))
        {
            // organization update for ADMIN ROLE
            if(string.IsNullOrEmpty(vm.OrganizationAddress))
            {
                // Admins must send all three organization fields, and the first one missing ends
                // the request. The user changes made above have not yet been saved by this method
                // at that point.
                return BadRequest(new ResponseModel { StatusCode = 400, Errors = "Organization Address is required" });
            }
            if(string.IsNullOrEmpty(vm.OrganizationName))
            {
                return BadRequest(new ResponseModel { StatusCode = 400, Errors = "Organization Name is required" });
            }
            if(string.IsNullOrEmpty(vm.OrganizationPhone))
            {
                return BadRequest(new ResponseModel { StatusCode = 400, Errors = "Organization Phone is required" });
            }
            // TenantId is dereferenced as present for an admin. If no tenant record comes back,
            // the organization update is skipped without an error.
            Tenant? tenant = await this.tenantService.Get(user.TenantId!.Value);
            if (tenant != null)
            {
                // The coordinates change only when both values parse as decimals. For example,
                // "51.5" with "abc" leaves both as they were.
                if (decimal.TryParse(vm.Latitude, out decimal lat) && decimal.TryParse(vm.Longitude, out decimal lng))
                {
                    tenant.Latitude = lat;
                    tenant.Longitude = lng;
                }
                if (!string.IsNullOrEmpty(vm.OrganizationAddress))
                {
                    tenant.Address = vm.OrganizationAddress;
                }

                if (!string.IsNullOrEmpty(vm.OrganizationName))
                {
                    tenant.Name = vm.OrganizationName;
                }

                if (!string.IsNullOrEmpty(vm.OrganizationPhone))
                {
                    tenant.Phone = vm.OrganizationPhone;
                }

                if (!string.IsNullOrEmpty(vm.OrganizationCountryCode))
                {
                    tenant.CountryCode = vm.OrganizationCountryCode;
                }

                // Unlike the fields above, these are copied without any check, so a null in the
                // request replaces the stored value.
                tenant.Industry = vm.OrganizationIndustry;
                tenant.CustomOrganizationIndustry = vm.CustomOrganizationIndustry;
                tenant.NumberOfEmployees = vm.OrganizationNoOfEmployees;
                tenant.NumberOfUsers = vm.OrganizationNoOfExpectedUsers;
                tenant.City = vm.OrganizationCity;
                tenant.State = vm.OrganizationState;
                tenant.ZipCode = vm.OrganizationZipCode;
                tenant.Country = vm.OrganizationCountry!;
                tenant.CompanyWebsite = vm.OrganizationWebsite!;

                await this.tenantService.Update(tenant);
            }

        }
        else if (userRoles.Contains(RolesConstant.EntityRole))
        {
            // UPDATE PROFILE - ENTITY ROLE
            await this.entityService.UpdateProfile(vm, user.Id);
        }

        // Saves the user field changes. Identity validation failures are turned into the
        // response's Errors by the binding helper.
        IdentityResult updateResult = await this.userManager.UpdateAsync(user);
        if (!updateResult.Succeeded)
        {
            return this.BadRequest(
                new ResponseModel
                {
                    StatusCode = 400,
                    Title = ExceptionErrors.ProfileUpdateFailed,
                    Errors = CustomValidationModelBinding.IdentityValidationModelBinding(updateResult)
                });
        }


        // The password change is optional and runs only after the profile save. The three checks
        // below answer HTTP 200 with 400 in the body, while a ChangePasswordAsync failure answers
        // HTTP 400.
        if (!string.IsNullOrEmpty(vm.CurrentPassword))
        {
            if (string.IsNullOrEmpty(vm.NewPassword))
            {
                return Ok(new ResponseModel { StatusCode = 400, Errors = "Please enter new password" });
            }

            if (string.IsNullOrEmpty(vm.ConfirmNewPassword))
            {
                return Ok(new ResponseModel { StatusCode = 400, Errors = "Please enter confirm new password" });
            }

            // string.Equals here is ordinal and case-sensitive.
            if (!vm.ConfirmNewPassword.Equals(vm.NewPassword))
            {
                return Ok(new ResponseModel { StatusCode = 400, Errors = "Confirm new password is not match with new password" });
            }

            // Identity checks the current password and applies its password rules to the new one.
            IdentityResult result = await this.userManager.ChangePasswordAsync(user, vm.CurrentPassword, vm.NewPassword);
            if (!result.Succeeded)
            {
                return this.BadRequest(
                    new ResponseModel
                    {
                        StatusCode = 400,
                        Title = ExceptionErrors.ProfileUpdateFailed,
                        Errors = CustomValidationModelBinding.IdentityValidationModelBinding(result)
                    });
            }
        }

        return Ok(new ResponseModel { StatusCode = 200, Title = "Profile update successfully", Data = true });
    }

    [HttpPut]
    [Route("update-image")]
    public async Task<IActionResult> UploadProfileImage(ProfileImgVM vm)
    {
        // A missing photo is rejected before the user is loaded.
        if (vm.Photo == null)
        {
            return BadRequest(new ResponseModel
            {
                StatusCode = 400,
                Errors = PhotoIsRequired
            });
        }

        if (vm.Photo != null)
        {
            // The extension is lower-cased and passes when any allowed entry contains it, so
            // "Me.JPG" gives ".jpg" and matches an entry ".jpg".
            string imageExtension = Path.GetExtension(vm.Photo.FileName).ToLower();
            if (!AllowedFileExtensions.ImageExtensions.Any(x => x.Contains(imageExtension)))
            {
                return BadRequest(new ResponseModel
                {
                    StatusCode = 400,
                    Errors = "Only image file extension is allowed " + string.Join(",", AllowedFileExtensions.ImageExtensions)
                });
            }
        }

        IdentityResult res = new IdentityResult();
        try
        {
            User? user = await this.userManager.FindByIdAsync(this.UserId);
            if (user == null)
            {
                return BadRequest(new ResponseModel
                {
                    StatusCode = 400,
                    Errors = ExceptionErrors.UserNotFound
                });
            }

            if (!string.IsNullOrEmpty(user.ProfileImage))
            {
                // The previous file is removed from storage before the new one is uploaded.
                await this.googleCloudStorageService.DeleteFileAsync(user.ProfileImage, false);
            }

            string googleFileUrl = string.Empty;

             // Files are stored under the user's id with the client's file name, e.g. user 42
             // uploading me.png gives user_profile/42/me.png.
             string googleFilePath = "user_profile/" + user.Id + "/" + Path.GetFileName(vm.Photo.FileName);
             dynamic data = await this.googleCloudStorageService.UploadPublicFileAsync(vm.Photo, googleFilePath);
             // Any status other than 200 leaves the URL empty. The user is then saved with an
             // empty ProfileImage but with the new path.
             if (data.Status == 200)
             {
                 googleFileUrl = data.Url;
             }

            user.ProfileImage = googleFileUrl;
            user.ProfileImagePath = googleFilePath;
            res = await this.userManager.UpdateAsync(user);
        }
        catch (Exception exp)
        {
            // Storage and lookup exceptions become a 400 carrying the exception message.
            return this.BadRequest(new ResponseModel
            {
                StatusCode = 400,
                Errors = exp.Message
            });
        }

        // Reached only after UpdateAsync has run, and its result picks the response.
        return !res.Succeeded
               ? BadRequest(new ResponseModel
               {
                   StatusCode = 400,
                   Errors = ProfileUpdateFailed
               })
               : Ok(new ResponseModel
               {
                   StatusCode = 200,
                   Title = "Profile image upload successfully"
               });
    }

    [HttpPut]
    [Route("update-cover")]
    public async Task<IActionResult> UpdateCoverImage(ProfileCoverVM vm)
    {
        // A cover value of 0 counts as no selection.
        if (vm.CoverPhoto == 0 )
        {
            return BadRequest(new ResponseModel
            {
                StatusCode = 400,
                Errors = PhotoIsRequired
            });
        }

        bool res = false;
        try
        {
            // The service gets the request and the caller's id and reports success as a bool. Any
            // exception it throws becomes a 400 with its message.
            res = await this.profileService.UpdateProfileCover(vm, this.UserId);
        }
        catch (Exception exp)
        {
            return this.BadRequest(new ResponseModel
            {
                StatusCode = 400,
                Errors = exp.Message
            });
        }

        return !res
               ? BadRequest(new ResponseModel
               {
                   StatusCode = 400,
                   Errors = ProfileUpdateFailed
               })
               : Ok(new ResponseModel
               {
                   StatusCode = 200,
                   Title = "Cover image has been update successfully"
               });
    }

    #region Enable | Disable | Configure MFA

    /// <summary>
    /// The actions in this region forward to the profile service and answer with the status code
    /// carried in the returned ResponseType, with that ResponseType as the body.
    /// </summary>
    [HttpPost("toggle-enforced-mfa")]
    public async Task<object> ToggleEnforcedMfaAsync(ToggleMfaRequest request)
    {
        ResponseType result = await this.profileService.ToggleEnforcedMfa(request);
        return StatusCode(result.StatusCode, result);
    }

    [HttpPost("enable-mfa")]
    public async Task<object> EnableMfa(EnableDisableMfaRequest request)
    {
        ResponseType result = await this.profileService.EnableMfa(request);
        return StatusCode(result.StatusCode, result);
    }

    [HttpPost("disable-mfa")]
    public async Task<object> DisableMfa(EnableDisableMfaRequest request)
    {
        ResponseType result = await this.profileService.DisableMfa(request);
        return StatusCode(result.StatusCode, result);
    }

    [HttpPost("configure-mfa-session")]
    public async Task<object> ConfigureMfaSessionAsync([FromBody] ConfigureMfaSessionRequest request)
    {
        ResponseType result = await this.profileService.ConfigureMfaSessionAsync(request);
        return StatusCode(result.StatusCode, result);
    }

    [HttpPost("configure-logout-session")]
    public async Task<object> ConfigureLogoutSessionAsync(ConfigureLogoutSessionRequest request)
    {
        ResponseType result = await this.profileService.ConfigureLogoutSessionAsync(request);
        return StatusCode(result.StatusCode, result);
    }

    [HttpPut("update-2fa-enabled")]
    public async Task<object> Update2FaEnabled([FromBody] Update2FaEnabledRequest request)
    {
        ResponseType result = await this.profileService.Update2FaEnabledAsync(request);
        return StatusCode(result.StatusCode, result);
    }


    /// <summary>
    /// Takes no body, and the caller's UserId is the only input passed to the service.
    /// </summary>
    [HttpPost("2fa/verify-complete")]
    public async Task<object> VerifyMfaComplete()
    {
        ResponseType result = await this.profileService.VerifyMfaCompleteAsync(UserId);
        return StatusCode(result.StatusCode, result);
    }
    #endregion
}
