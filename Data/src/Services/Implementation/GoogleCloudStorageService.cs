/*
 * Builds one storage client and one service account credential from the auth file when
 * constructed, and serves two buckets chosen by a public flag. Uploads and renames return the
 * object's public address in either bucket, while private reads go through signed URLs. Results
 * come back as ExpandoObject bags. Delete and the public upload report under Status, and the
 * others report under StatusCode, with a Url where there is one.
 */
using Data.Services.Contract;
using Google;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Storage.V1;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Models.Dto;
using System.Dynamic;

namespace Data.Services.Implementation
{
    /// <summary>
    /// Cloud Storage through Google's client: a private bucket for reports and materials, a public one for
    /// profile images. The client takes STORAGE_EMULATOR_HOST, where it is set, as the server to talk to.
    /// </summary>
    public class GoogleCloudStorageService : IGoogleCloudStorageService
    {
        private const string PublicUrlBase = "https://storage.googleapis.com/";
        private readonly GCSConfigOptions options;
        private readonly ServiceAccountCredential credential;
        private readonly StorageClient client;

        public GoogleCloudStorageService(IOptions<GCSConfigOptions> options, IHostEnvironment hostEnvironment)
        {
            this.options = options.Value;
            // A relative auth file path resolves against the content root, and Path.Combine leaves
            // an absolute path as it is.
            var authFile = Path.Combine(hostEnvironment.ContentRootPath, this.options.GCPStorageAuthFile);
            // The credential itself is kept because URL signing needs its private key.
            credential = CredentialFactory.FromFile<ServiceAccountCredential>(authFile);
            client = new StorageClientBuilder
            {
                Credential = credential.ToGoogleCredential(),
                EmulatorDetection = Google.Api.Gax.EmulatorDetection.EmulatorOrProduction
            }.Build();
        }

        public async Task<ExpandoObject> DeleteFileAsync(string fileNameToDelete, bool isPrivate = true)
        {
            // The flag is inverted here: isPrivate true picks the private bucket through
            // Bucket(false).
            var bucket = Bucket(!isPrivate);
            // A public address is first reduced to the object name. A missing object makes the
            // client throw instead of returning a status.
            await client.DeleteObjectAsync(bucket, ObjectName(bucket, fileNameToDelete));
            return Result(("Status", 200));
        }

        public async Task<string> GetSignedUrlAsync(string fileNameToRead, bool isPrivate = true, int timeOutInMinutes = 30)
        {
            var bucket = Bucket(!isPrivate);
            // Signs a GET that stays valid for the given number of minutes, 30 by default. Whether
            // the object exists is not checked.
            return await UrlSigner.FromCredential(credential)
                .SignAsync(bucket, ObjectName(bucket, fileNameToRead), TimeSpan.FromMinutes(timeOutInMinutes), HttpMethod.Get);
        }

        public async Task<ExpandoObject> UploadPublicFileAsync(IFormFile fileToUpload, string fileNameToSave, string contentType = null)
        {
            // The name is used as given, with no folder prefix.
            var url = await Upload(true, fileNameToSave, fileToUpload, contentType);
            return Result(("Status", 200), ("Url", url));
        }

        public async Task<dynamic> RenameObject(string filePath, string currentFileName, string newFileName, bool isPublic = false)
        {
            var bucket = Bucket(isPublic);
            var source = Combine(filePath, currentFileName);
            var destination = Combine(filePath, newFileName);
            // Storage has no rename, so the object is copied and then the source is deleted. A
            // missing source returns StatusCode 404 and changes nothing.
            try
            {
                await client.CopyObjectAsync(bucket, source, bucket, destination);
            }
            catch (GoogleApiException e) when (e.HttpStatusCode == System.Net.HttpStatusCode.NotFound)
            {
                return Result(("StatusCode", 404));
            }
            // The source is deleted only after the copy has succeeded. If this delete fails, both
            // objects remain.
            await client.DeleteObjectAsync(bucket, source);
            return Result(("StatusCode", 200), ("Url", PublicUrl(bucket, destination)));
        }

        public async Task<ExpandoObject> CreateObject(string filePath, IFormFile fileToUpload, string fileNameToSave, bool isPublic = false)
        {
            var url = await Upload(isPublic, Combine(filePath, fileNameToSave), fileToUpload, null);
            return Result(("StatusCode", 200), ("Url", url));
        }

        private async Task<string> Upload(bool isPublic, string objectName, IFormFile file, string? contentType)
        {
            var bucket = Bucket(isPublic);
            await using var stream = file.OpenReadStream();
            // The content type comes from the argument, then from the upload's header, then
            // defaults to application/octet-stream.
            await client.UploadObjectAsync(bucket, objectName, contentType ?? file.ContentType ?? "application/octet-stream", stream);
            return PublicUrl(bucket, objectName);
        }

        private string Bucket(bool isPublic) =>
            isPublic ? options.GoogleCloudStoragePublicBucketName : options.GoogleCloudStorageBucketName;

        /// <summary>
        /// Joins folder and name with one slash, so "reports/" and "a.csv" give "reports/a.csv". An
        /// empty folder gives the name alone.
        /// </summary>
        private static string Combine(string filePath, string fileName) =>
            string.IsNullOrEmpty(filePath) ? fileName : filePath.TrimEnd('/') + "/" + fileName;

        private static string PublicUrl(string bucket, string objectName) => PublicUrlBase + bucket + "/" + objectName;

        /// <summary>
        /// Callers may hold an object's public URL where its name is meant; both reach the object.
        /// </summary>
        private static string ObjectName(string bucket, string nameOrUrl)
        {
            var prefix = PublicUrlBase + bucket + "/";
            // The public address of reports/a.csv in this bucket becomes reports/a.csv, and any
            // other string passes through unchanged.
            return nameOrUrl.StartsWith(prefix) ? nameOrUrl[prefix.Length..] : nameOrUrl;
        }

        private static ExpandoObject Result(params (string Key, object Value)[] members)
        {
            var result = new ExpandoObject();
            // Members are added through the dictionary view so their names can be chosen at run
            // time.
            foreach (var (key, value) in members)
                ((IDictionary<string, object?>)result)[key] = value;
            return result;
        }
    }
}
