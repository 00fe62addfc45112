/*
 * Downloads an image and returns it as a data URI. Any failure, including network errors and bad
 * URLs, is written to the console and returns an empty string, so callers check for empty instead
 * of catching.
 */
namespace Data.Utility.Helpers
{
    public class ImageConverter : IImageConverter
    {
        private readonly HttpClient _httpClient;

        public ImageConverter(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<string> ConvertImageUrlToBase64(string imageUrl)
        {
            try
            {
                byte[] imageBytes = await _httpClient.GetByteArrayAsync(imageUrl);
                // Only a URL ending in .svg, in any case, changes the type; every other file, JPEG
                // included, is labelled image/png.
                string mimeType = "image/png"; // Default MIME type

                if (imageUrl.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
                {
                    mimeType = "image/svg+xml";
                }

                // Convert image to Base64 string
                string base64String = Convert.ToBase64String(imageBytes);

                // Return Base64 string with appropriate MIME type
                return $"data:{mimeType};base64,{base64String}";
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error converting image: {ex.Message}");
                return string.Empty;
            }
        }
    }
}
