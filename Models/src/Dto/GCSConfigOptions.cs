/*
 * Holds the Google Cloud Storage auth file path and the names of the regular and public buckets.
 */
namespace Models.Dto;

public class GCSConfigOptions
{
    public string GCPStorageAuthFile { get; set; }
    public string GoogleCloudStorageBucketName { get; set; }
    public string GoogleCloudStoragePublicBucketName { get; set; }
}
