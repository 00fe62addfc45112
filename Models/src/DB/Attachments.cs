namespace Models.DB
{
    /// <summary>
    /// A stored file, by its path in storage.
    /// </summary>
    public class Attachments : BaseModel<long>
    {
        public required string Path { get; set; }
    }
}
