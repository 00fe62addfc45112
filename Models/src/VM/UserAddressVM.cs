/*
 * Describes one entity address with its lines, string coordinates, numeric city, state and county
 * ids, and display names that default to empty strings. The specialty ids array may be null, while
 * the specialty names array starts empty.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.VM
{
    public class UserAddressVM
    {
        public long? Id { get; set; }
        public int Index { get; set; }
        public string? AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public string? Latitude { get; set; }
        public string? Longitude { get; set; }
        public int City { get; set; }
        public string CityName { get; set; } = "";
        public int State { get; set; }
        public string StateName { get; set; } = "";
        public int County { get; set; }
        public string CountyName { get; set; } = "";
        public int[]? SpecialtyIds { get; set; }
        public string[] SpecialtyNames { get; set; } = [];
    }
}
