/*
 * Declares cloud storage operations for deleting, signed reading, public upload, renaming and
 * creating objects, with results returned as ExpandoObject or dynamic.
 */
using System.Dynamic;
using Microsoft.AspNetCore.Http;

namespace Data.Services.Contract
{
    public interface IGoogleCloudStorageService
    {
        Task<ExpandoObject> DeleteFileAsync(string fileNameToDelete, bool isPrivate = true);
        /// <summary>
        /// With only a file name passed, this reads the private side and the signed URL lasts 30
        /// minutes.
        /// </summary>
        Task<string> GetSignedUrlAsync(string fileNameToRead, bool isPrivate = true, int timeOutInMinutes = 30);
        Task<ExpandoObject> UploadPublicFileAsync(IFormFile fileToUpload, string fileNameToSave, string contentType = null);
        /// <summary>
        /// Flag polarity differs: isPublic = false here and on CreateObject, while delete and
        /// signed URL default isPrivate = true, yet every default targets the non-public side.
        /// </summary>
        Task<dynamic> RenameObject(string filePath, string currentFileName, string newFileName, bool isPublic = false);
        Task<ExpandoObject> CreateObject(string filePath, IFormFile fileToUpload, string fileNameToSave, bool isPublic = false);
    }
}
