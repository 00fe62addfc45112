/*
 * Declares one async upload of a form file to a server path, returning a string.
 */
using Microsoft.AspNetCore.Http;

namespace Data.Services.Contract
{
    public interface IFileService
    {
        Task<string> Upload(IFormFile file, string serverPath);
    }
}
