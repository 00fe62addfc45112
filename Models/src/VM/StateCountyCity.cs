namespace Models.VM
{
    /// <summary>
    /// A state with its counties and their cities, as wwwroot/"us countries.json" lists them.
    /// </summary>
    public class State
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public List<County> Counties { get; set; } = new();
    }

    public class County
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public List<City> Cities { get; set; } = new();
    }

    public class City
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
    }
}
