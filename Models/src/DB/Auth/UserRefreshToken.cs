/*
 * Stores one refresh token string per row, tied to a user by Guid and carrying an expiry time.
 */
namespace Models.DB.Auth
{
    public class UserRefreshToken : BaseModel<long>
    {
        public required string RefreshToken { get; set; }
        public required Guid UserId { get; set; }
        public required DateTime ExpiryDate { get; set; }
    }
}
