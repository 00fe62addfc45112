/*
 * Carries one notification to the client, with its sender and recipient details and the published
 * time as text.
 */
using Models.Dto.User;

namespace Models.Dto
{
    public class NotificationDto
    {
        public long Id { get; set; }
        public string? Message { get; set; }
        public bool IsSeen { get; set; }
        public int UnReadCount { get; set; }
        public string? PublishedOn { get; set; }
        public UserBasicDetails? NotifyBy { get; set; }
        public UserBasicDetails? NotifyTo { get; set; }
    }
}
