namespace Models.Dto
{
    public class UserSocialLinksDto
    {
        /// <summary>
        /// Each link is optional text, and nothing here checks its form.
        /// </summary>
        public string? WebLink { get; set; }
        public string? FacebookLink { get; set; }
        public string? TwitterLink { get; set; }
        public string? LinkedInLink { get; set; }
    }
}
