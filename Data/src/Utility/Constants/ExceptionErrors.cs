/*
 * Fixed error texts, kept as constants so they can appear in attributes and switch cases; they are
 * compiled into the code that uses them.
 */
namespace Data.Utility.Constants
{
    /// <summary>
    /// The messages the API answers its errors with.
    /// </summary>
    public static class ExceptionErrors
    {
        public const string UserNotFound = "User not found";
        public const string ProfileUpdateFailed = "Profile update failed";
        public const string PhotoIsRequired = "Photo is required";
        public const string InvalidInputData = "Invalid input data";
        public const string SomethingGoesWrong = "Something went wrong";
        public const string CustomerIsRequired = "Customer is required";
        public const string Unauthorized = "Unauthorized";
    }
}
