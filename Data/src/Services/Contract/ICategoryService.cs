/*
 * Contract for the top-category figures of one account's dashboard.
 */
using Models.Dto;

namespace Data.Services.Contract
{
    public interface ICategoryService
    {
        Task<CategoryKPIsDto> GetKPIs(string adminId, string userIdOrParentId, DateTime? from, DateTime? to);
    }
}
