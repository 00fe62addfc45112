/*
 * Defines a tenant's survey by integer type and title, holding the questions that point back to it
 * through SurveyId.
 */
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Surveys;

public class Survey : BaseModel<long>
{
    public int SurveyType { get; set; }
    public string Title { get; set; } = string.Empty;
    public Guid TenantId { get; set; }
    public Tenant? Tenant { get; set; } = null!;
    public ICollection<SurveyQuestion> Questions { get; set; } = new List<SurveyQuestion>();
}
