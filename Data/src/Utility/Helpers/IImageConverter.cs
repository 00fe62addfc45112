/*
 * Declares an async conversion of an image URL into a Base64 string.
 */
namespace Data.Utility.Helpers
{
    public interface IImageConverter
    {
        Task<string> ConvertImageUrlToBase64(string imageUrl);
    }
}
