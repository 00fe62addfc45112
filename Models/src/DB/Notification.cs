/*
 * A message with optional NotifyBy and NotifyTo links, both into User. It also has an IsSeen flag
 * that starts false on every new instance.
 */
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB
{
    public class Notification : BaseModel<long>
    {
        public required string Message { get; set; }


        [ForeignKey("NotifyBy")]
        public string? NotifyById { get; set; }
        public User? NotifyBy { get; set; }


        [ForeignKey("NotifyTo")]
        public string? NotifyToId { get; set; }
        public User? NotifyTo { get; set; }

        public bool IsSeen { get; set; } = false;


    }
}
