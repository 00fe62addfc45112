namespace Models.VM
{
    public class EntityMapKPIsVM
    {
        /// <summary>
        /// These are plain counts, and each one reads 0 until set.
        /// </summary>
        public int ActiveEntities { get; set; }
        public int ActiveProviders { get; set; }
        public int TotalStates { get; set; }
        public int TotalCounties { get; set; }
        public int TotalCities { get; set; }
    }
}
