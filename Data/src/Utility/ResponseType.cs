/*
 * Carries a message, status code and payload back to callers.
 */
namespace Data.Utility
{
    public class ResponseType
    {
        public string Message { get; set; }
        public int StatusCode { get; set; } 
        public object Data { get; set; }
    }
}
