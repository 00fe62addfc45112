/*
 * Loads a user by id together with its tenant, straight from the application's database context.
 * The result is null when no user has that id.
 */
using Data.Business.Contract;
using Database;
using Microsoft.EntityFrameworkCore;
using Models.DB.Users;

namespace Data.Business
{
    public class AuthService : IAuthService
    {
        private readonly ApplicationDbContext context;

        public AuthService(ApplicationDbContext context)
        {
            this.context = context;
        }

        public Task<User?> GetUser(string userId) =>
            context.Users.Include(x => x.Tenant).FirstOrDefaultAsync(x => x.Id == userId);
    }
}
