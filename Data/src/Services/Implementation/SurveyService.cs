/*
 * Pages customer surveys: filters by tenant and creation range, counts the whole filtered set and
 * optionally pages it. It then shapes each row into a CustomerSurveyDto, showing the creation time
 * in the given time zone with the date and time formats taken from the caller's claims.
 */
using Data.Services.Contract;
using Data.Utility.Helpers;
using Database;
using Microsoft.EntityFrameworkCore;
using Models;
using Models.Dto.Surveys;

namespace Data.Services.Implementation
{
    public class SurveyService : ISurveyService
    {
        private readonly ApplicationDbContext context;
        private readonly IJwtService jwtService;

        public SurveyService(ApplicationDbContext context, IJwtService jwtService)
        {
            this.context = context;
            this.jwtService = jwtService;
        }

        /// <summary>
        /// The customer surveys of the tenant (of every tenant without one), made from From to To where given,
        /// newest first, each with its answers;
        /// Data holds a List&lt;CustomerSurveyDto&gt;.
        /// </summary>
        public async Task<SearchPage<int>> GetCustomerSurveys(Guid? TenantId, SearchPage<int> search, string Timezone, DateTime? From = null, DateTime? To = null)
        {
            // Each part comes from the caller's claims and is empty when that claim is missing.
            var format = jwtService.ExtractDateFormat() + " " + jwtService.ExtractTimeFormat();
            var query = context.CustomerSurveys.Where(x => (TenantId == null || x.TenantId == TenantId)
                && (From == null || x.Created_at >= From) && (To == null || x.Created_at <= To));
            // Counted before paging, so TotalCount covers every matching survey.
            search.TotalCount = await query.CountAsync();
            var page = query
                .Include(x => x.Customer)
                .Include(x => x.UserEntity).ThenInclude(x => x!.Entity)
                .Include(x => x.CustomerSurveyQuestions)
                .OrderByDescending(x => x.Created_at)
                .AsQueryable();
            // A null or non-positive PageSize returns every row and leaves the page fields as
            // passed in. Example: 45 surveys with PageSize 20 and CurrentPage 2 give TotalPages 3,
            // HasNext and HasPrevious both true, and rows 21 to 40.
            if (search.PageSize > 0)
            {
                search.TotalPages = (int)Math.Ceiling((double)search.TotalCount / search.PageSize.Value);
                search.HasNext = search.CurrentPage < search.TotalPages;
                search.HasPrevious = search.CurrentPage > 1;
                page = page.Skip((search.CurrentPage - 1) * search.PageSize.Value).Take(search.PageSize.Value);
            }
            // Shaped after ToListAsync, so the time zone conversion and the formatting run in
            // memory; Trim drops the space left when a name part is missing.
            search.Data = (await page.ToListAsync()).Select(x => new CustomerSurveyDto
            {
                CustomerName = $"{x.Customer?.FirstName} {x.Customer?.LastName}".Trim(),
                Provider = $"{x.UserEntity?.Entity?.FirstName} {x.UserEntity?.Entity?.LastName}".Trim(),
                Surveys = x.CustomerSurveyQuestions.Select(q => new SurveyDto { Reviews = q.Reviews }).ToList(),
                Created_at = x.Created_at.ConvertToTimezone(Timezone).ToString(format)
            }).ToList();
            return search;
        }
    }
}
