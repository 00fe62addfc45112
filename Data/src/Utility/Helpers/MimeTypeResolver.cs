/*
 * Maps a file name's extension to a MIME type using ASP.NET Core's built-in extension table, and
 * falls back to application/octet-stream for unknown or missing extensions.
 */
using Microsoft.AspNetCore.StaticFiles;

namespace Data.Utility.Helpers
{
    public class MimeTypeResolver
    {
        private readonly FileExtensionContentTypeProvider _contentTypeProvider;

        public MimeTypeResolver()
        {
            _contentTypeProvider = new FileExtensionContentTypeProvider();
        }

        public string GetMimeType(string fileName)
        {
            if (_contentTypeProvider.TryGetContentType(fileName, out string contentType))
            {
                return contentType;
            }

            return "application/octet-stream";
        }
    }
}
