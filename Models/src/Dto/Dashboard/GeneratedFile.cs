namespace Models.Dto.Dashboard
{
    /// <summary>
    /// One file a report run stored: its name, its link and its format.
    /// </summary>
    public class GeneratedFile
    {
        public string? Name { get; set; }
        public string? Path { get; set; }
        public string? Type { get; set; }
    }
}
