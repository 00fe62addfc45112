using Models.Dto.Clients;

namespace Data.Services.Contract
{
    /// <summary>
    /// The customers of an account.
    /// </summary>
    public interface ICustomerService
    {
        int Count(string userId);

        /// <summary>
        /// The figures of the account's customers created in the range, and of their surveys.
        /// </summary>
        Task<CustomerKPIsDto> GetCustomerKPIs(string userId, DateTime? from, DateTime? to);
    }
}
