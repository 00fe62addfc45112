using Models;
using System;
using System.Threading.Tasks;
using Data.Utility.Constants;
using Models.DB.Customers;

namespace Data.Services.Contract
{
    /// <summary>
    /// Audit trail of customer events such as referrals, visits and data changes.
    /// </summary>
    public interface ITrailService
    {
        Task<bool> Add(Trail trail);
        Task<SearchPage<int>> Get(Guid customerId, TrailTypes[] trailStatus, bool isAdmin, SearchPage<int> search, string userId, string timezone);
        /// <summary>
        /// Checks whether the user may see the customer's trail.
        /// </summary>
        bool CheckCustomer(Guid customerId, string userId);
    }
}
