/*
 * Declares adding a trail record and a customer check by user.
 */
using System;
using System.Threading.Tasks;
using Models.DB.Customers;

namespace Data.Services.Contract
{
    public interface ITrailService
    {
        Task<bool> Add(Trail trail);
        /// <summary>
        /// Synchronous, unlike Add.
        /// </summary>
        bool CheckCustomer(Guid customerId, string userId);
    }
}
