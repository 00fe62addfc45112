/*
 * Cover image row with an optional path and color and a required image type string.
 */
namespace Models.DB
{
    public class CoverImages : BaseModel<int>
    {
        public string? Path { get; set; }
        public string? Color { get; set; }
        public required string ImageType { get; set; }
    }
}
