namespace Models.VM
{
    public class OrganizationVM
    {
        public string? AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public int CategoryId { get; set; }
        public int Rating { get; set; }
        /// <summary>
        /// These are float here but decimal in EntityAddressDto, so converting can lose precision.
        /// </summary>
        public float? Latitude { get; set; }
        public float? Longitude { get; set; }
        public long? attachmentId { get; set; }
        public int LocationId { get; set; }
        public string? Phone { get; set; }
        public string? CountryCode { get; set; }
        public IEnumerable<int>? SpecialtyIds { get; set; }
    }
}
