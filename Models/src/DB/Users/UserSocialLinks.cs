/*
 * Stores optional web and social profile links for one user; the required UserId makes this the
 * dependent side of User.UserSocialLinks.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Users
{
    public class UserSocialLinks : BaseModel<int>
    {
        public string? WebLink { get; set; }
        public string? FacebookLink { get; set; }
        public string? LinkedInLink { get; set; }
        public string? TwitterLink { get; set; }
        [ForeignKey(nameof(User))]
        public required string UserId { get; set; }
        public User? User { get; set; }
    }
}
