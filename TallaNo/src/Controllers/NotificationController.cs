/*
 * Returns the caller's notifications under api/notifications and marks them as read. The list
 * action gets a page from INotificationService and then rewrites each notifier's and recipient's
 * ProfileImage in place. A stored image name becomes a signed URL from the storage service. A
 * missing image becomes an external avatar-service URL built from the person's name or email. Both
 * actions key on UserIdOrParentId from BaseController.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Data.Services.Contract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Models;
using Constants = Data.Utility.Constants;

namespace TallaNo.Controllers
{
    [Route("api/notifications")]
    [Authorize]
    public class NotificationController : BaseController
    {
        private readonly INotificationService notificationService;
        private readonly IGoogleCloudStorageService googleCloudStorageService;
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;

        public NotificationController(INotificationService notificationService, IGoogleCloudStorageService googleCloudStorageService, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            this.notificationService = notificationService;
            this.googleCloudStorageService = googleCloudStorageService;
            this.configuration = configuration;
        }

        [HttpGet]
        [Route("")]
        public async Task<IActionResult> GetAllUnread(int filter = 0, int pageNo = 1, int pageSize = 10)
        {
            // filter travels as FilterBy, and its meaning is left to the service.
            var searchFilter = new SearchPage<int> { FilterBy = filter, CurrentPage = pageNo, PageSize = pageSize };
            var data = await notificationService.GetAll(UserIdOrParentId, Timezone, searchFilter);
            // data.Data is cast to List<NotificationDto>. If the service put any other type there,
            // the cast throws InvalidCastException.
            if (data.Data != null)
            {
                foreach (var item in (List<Models.Dto.NotificationDto>)data.Data)
                {
                    if (item.NotifyBy != null)
                    {
                        // Each stored image triggers its own awaited GetSignedUrlAsync call, made
                        // one after another. A page of 10 notifications can therefore make up to
                        // 20 calls.
                        if (!string.IsNullOrEmpty(item.NotifyBy.ProfileImage))
                            item.NotifyBy.ProfileImage = await googleCloudStorageService.GetSignedUrlAsync(item.NotifyBy.ProfileImage, false, 30);
                        else
                        {
                            // With both names present, the avatar name is FirstName+LastName; for
                            // example, "A" and "B" give "A+B", where the plus acts as a space in
                            // the query. Otherwise the text before "@" in the email is used. If
                            // the email is null, the name parameter ends up empty.
                            var baseUrl = item.NotifyBy.FirstName != null && item.NotifyBy.LastName != null ? item.NotifyBy.FirstName + "+" + item.NotifyBy.LastName : item.NotifyBy?.Email?.Split("@")[0];
                            item.NotifyBy.ProfileImage = "https://ui-avatars.com/api/?name=" + baseUrl + "&size=330";
                        }
                    }
                    // The recipient gets the same rewrite as the notifier, so both sides carry a
                    // usable image URL.
                    if (item.NotifyTo != null)
                    {
                        if (!string.IsNullOrEmpty(item.NotifyTo.ProfileImage))
                            item.NotifyTo.ProfileImage = await googleCloudStorageService.GetSignedUrlAsync(item.NotifyTo.ProfileImage, false, 30);
                        else
                        {
                            var baseUrl = item.NotifyTo.FirstName != null && item.NotifyTo.LastName != null ? item.NotifyTo.FirstName + "+" + item.NotifyTo.LastName : item.NotifyTo?.Email?.Split("@")[0];
                            item.NotifyTo.ProfileImage = "https://ui-avatars.com/api/?name=" + baseUrl + "&size=330";
                        }
                    }
                }
            }
            return Ok(new ResponseModel { StatusCode = 200, Data = data });
        }

        [HttpGet]
        [Route("markAllUnread")]
        public async Task<IActionResult> MarkAllUnread()
        {

            // Although the route says markAllUnread, this calls MarkAllAsRead for every
            // notification of UserIdOrParentId. It returns only a confirmation title and no data.
            await notificationService.MarkAllAsRead(UserIdOrParentId);
            return Ok(new ResponseModel
            {
                StatusCode = 200,
                Title = Constants.ResponseText.MarkAllAsReadSuccessfully,
            });
        }
    }
}
