using Models.DB.Users;

namespace Data.Business.Contract
{
    public interface IAuthService
    {
        /// <summary>
        /// The user with its tenant, or null.
        /// </summary>
        Task<User?> GetUser(string userId);
    }
}
