/*
 * Saves an uploaded file under a new random name in a server folder, creating the folder when it
 * is missing, and returns the full path.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Http;

namespace Data.Services.Implementation
{
    /// <summary>
    /// Keeps uploaded files in a folder on the server.
    /// </summary>
    public class FileService : IFileService
    {
        public async Task<string> Upload(IFormFile file, string serverPath)
        {
            Directory.CreateDirectory(serverPath);
            // Only the upload's extension is kept, so report.pdf becomes 32 hex digits followed by
            // .pdf.
            var filePath = Path.Combine(serverPath, Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName));
            await using var stream = File.Create(filePath);
            await file.CopyToAsync(stream);
            return filePath;
        }
    }
}
