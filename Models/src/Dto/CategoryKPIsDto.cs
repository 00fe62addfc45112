/*
 * Holds the top category names for referrals and for the network, either of which may be null.
 */
namespace Models.Dto
{
    public class CategoryKPIsDto
    {
        public string? TopCategoryByReferral { get; set; }
        public string? TopCategoryInNetwork { get; set; }
    }
}
