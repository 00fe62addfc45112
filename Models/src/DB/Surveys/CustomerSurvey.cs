/*
 * Ties one survey to a customer, a UserEntity, a tenant and an InOutBound id that has no
 * navigation. The question list starts empty, so it is not null after construction.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Surveys
{
    public class CustomerSurvey : BaseModel<long>
    {
        public Guid CustomerId { get; set; }
        public long InboundOutboundId { get; set; }
        public Customer? Customer { get; set; } = null!;
        public long UserEntityId { get; set; }
        public UserEntity? UserEntity { get; set; } = null!;
        public Guid TenantId { get; set; }
        public Tenant? Tenant { get; set; } = null!;
        public ICollection<CustomerSurveyQuestion> CustomerSurveyQuestions { get; set; } = new List<CustomerSurveyQuestion>();
    }
}
