/*
 * Finds two dashboard figures. The first is the category assigned most often in referrals an
 * account sent within an optional date range. The second is the category most common among an
 * admin's entities. Each runs as one grouped database query and returns a single name, or null
 * when no rows match.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Microsoft.EntityFrameworkCore;
using Models.Dto;

namespace Data.Services.Implementation
{
    public class CategoryService : BaseService, ICategoryService
    {
        public async Task<CategoryKPIsDto> GetKPIs(string adminId, string userIdOrParentId, DateTime? from, DateTime? to)
        {
            // Only referrals that have an assignee are counted. A null bound leaves that end of
            // the range open, and both null covers all dates.
            var byReferral = await UnitOfWork.InOutBound
                .GetQueryable(x => x.ReferById == userIdOrParentId && x.AssignTo != null
                    && (from == null || x.Created_at >= from) && (to == null || x.Created_at <= to))
                .GroupBy(x => x.AssignTo!.Category!.Name)
                .OrderByDescending(g => g.Count())
                .Select(g => g.Key)
                .FirstOrDefaultAsync();
            // No date range applies here, so every entity the admin holds is counted.
            var inNetwork = await UnitOfWork.UserEntity
                .GetQueryable(x => x.UserId == adminId)
                .GroupBy(x => x.Category!.Name)
                .OrderByDescending(g => g.Count())
                .Select(g => g.Key)
                .FirstOrDefaultAsync();
            return new CategoryKPIsDto { TopCategoryByReferral = byReferral, TopCategoryInNetwork = inNetwork };
        }
    }
}
