/*
 * Holds counts of entities in the active, inactive and pending states.
 */
namespace Models.Dto
{
    public class EntityKPIsDto
    {
        public int ActiveCount { get; set; }
        public int InActiveCount { get; set; }
        public int PendingCount { get; set; }
    }
}
