/*
 * Computes an account's customer dashboard figures. GetCustomerKPIs loads the account's customers
 * created in the range, then reads every survey answer those customers gave. It splits the answers
 * by survey type. Process surveys supply the satisfaction classes, the average and the referral
 * likelihood. Provider surveys supply provider satisfaction and return likelihood. Customers are
 * read through the unit of work, while survey answers come straight from the injected context.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Utility.Constants;
using Database;
using Microsoft.EntityFrameworkCore;
using Models.Dto.Clients;
using Models.Utility.Constants;

namespace Data.Services.Implementation
{
    public class CustomerService : BaseService, ICustomerService
    {
        /// <summary>
        /// Surveys are answered in stars from 1 to 5; 4 and up counts as satisfied or likely, 3 as neutral.
        /// </summary>
        private const int Good = 4, Neutral = 3, MaxStars = 5;
        private readonly ApplicationDbContext context;

        public CustomerService(ApplicationDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Counts every customer of the account, whatever its creation date, as one database count.
        /// </summary>
        public int Count(string userId) => UnitOfWork.Client.GetQueryable(x => x.UserId == userId).Count();

        public async Task<CustomerKPIsDto> GetCustomerKPIs(string userId, DateTime? from, DateTime? to)
        {
            var customers = await UnitOfWork.Client
                .GetQueryable(x => x.UserId == userId && (from == null || x.Created_at >= from) && (to == null || x.Created_at <= to))
                .Select(x => new { x.Id, x.ReferralSource, x.PreferredContact, x.PreferredLanguage })
                .ToListAsync();
            // These ids become the IN list of the next query. With no customers that query matches
            // nothing, and every figure falls to 0 or an empty string.
            var ids = customers.Select(x => x.Id).ToList();
            var answers = await context.CustomerSurveyQuestions
                .Where(q => ids.Contains(q.CustomerSurvey.CustomerId))
                .Select(q => new { q.CustomerSurvey.CustomerId, q.SurveyType, q.Reviews })
                .ToListAsync();
            var process = answers.Where(a => a.SurveyType == (int)SurveyType.RMTSurvey).ToList();
            var provider = answers.Where(a => a.SurveyType == (int)SurveyType.ServiceProviderSurvey).ToList();
            // Each customer's process answers are averaged into one score, so answers of 5 and 3
            // average 4 and that customer counts as satisfied. A customer with no process answers
            // falls into no class.
            var satisfaction = process.GroupBy(a => a.CustomerId).Select(g => g.Average(a => a.Reviews)).ToList();

            // The averages and likelihoods run over answers, not customers. Answers of 5, 4 and 2
            // give an average of 3.67 and a referral likelihood of 66.67 percent. Provider
            // satisfaction is the mean star count as a percentage of 5, so a mean of 4 gives 80.
            return new CustomerKPIsDto
            {
                ActiveCustomers = customers.Count,
                LeadSourceBreakdown = Breakdown(customers.Select(c => c.ReferralSource?.ToString())),
                PreferredContactMethod = Breakdown(customers.Select(c => c.PreferredContact?.ToString())),
                LanguagePreference = Breakdown(customers.Select(c => c.PreferredLanguage?.ToString())),
                SatisfiedCustomers = satisfaction.Count(s => s >= Good),
                NeutralCustomers = satisfaction.Count(s => s >= Neutral && s < Good),
                DissatisfiedCustomers = satisfaction.Count(s => s < Neutral),
                AvgCustomerSatisfication = process.Count == 0 ? 0 : Math.Round(process.Average(a => a.Reviews), 2),
                LikelihoodRecommendReferral = Share(process.Count(a => a.Reviews >= Good), process.Count),
                ProviderServiceSatisfication = provider.Count == 0 ? 0 : Math.Round(provider.Average(a => a.Reviews) * 100.0 / MaxStars, 2),
                LikelihoodReturnProvider = Share(provider.Count(a => a.Reviews >= Good), provider.Count)
            };
        }

        /// <summary>
        /// The values with their counts, most frequent first, such as "Referral: 3, Event: 1".
        /// </summary>
        private static string Breakdown(IEnumerable<string?> values) =>
            string.Join(", ", values.Where(v => v != null).GroupBy(v => v).OrderByDescending(g => g.Count()).Select(g => $"{g.Key}: {g.Count()}"));

        /// <summary>
        /// The share of part in total as a percentage rounded to two places, or 0 when total is 0.
        /// For example, 2 of 3 gives 66.67.
        /// </summary>
        private static decimal Share(int part, int total) => total == 0 ? 0 : Math.Round(part * 100m / total, 2);
    }
}
