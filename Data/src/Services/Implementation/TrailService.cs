/*
 * Writes trail events for customers and checks that a customer belongs to a user.
 */
using Data.Services.Contract;
using Database;
using Models.DB.Customers;

namespace Data.Services.Implementation
{
    /// <summary>
    /// The trail of a customer's events, and whose customers are whose.
    /// </summary>
    public class TrailService : ITrailService
    {
        private readonly ApplicationDbContext context;

        public TrailService(ApplicationDbContext context)
        {
            this.context = context;
        }

        public async Task<bool> Add(Trail trail)
        {
            context.Trails.Add(trail);
            // True when the save wrote at least one row.
            return await context.SaveChangesAsync() > 0;
        }

        /// <summary>
        /// Runs as an existence query and is also false for an unknown customer.
        /// </summary>
        public bool CheckCustomer(Guid customerId, string userId) =>
            context.Customers.Any(x => x.Id == customerId && x.UserId == userId);
    }
}
