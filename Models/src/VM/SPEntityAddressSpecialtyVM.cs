namespace Models.VM
{
    public class SPEntityAddressSpecialtyVM
    {
        public long LinkEntityAddressId { get; set; }
        /// <summary>
        /// Nullable, so consumers must handle null as well as an empty array.
        /// </summary>
        public int[]? SpecialtyId { get; set; }
    }
}
