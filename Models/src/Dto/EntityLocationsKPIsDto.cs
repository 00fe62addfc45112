/*
 * Holds the top location name and the city and state totals.
 */
namespace Models.Dto
{
    public class EntityLocationsKPIsDto
    {
        public string? TopLocation { get; set; }
        public int TotalCities { get; set; }
        public int TotalStates { get; set; }
    }
}
