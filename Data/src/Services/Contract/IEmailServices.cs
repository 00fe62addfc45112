namespace Data.Services.Contract
{
    public interface IEmailServices
    {
        /// <summary>
        /// Sends one HTML message; false when it could not be sent.
        /// </summary>
        Task<bool> SendEmailAsync(string email, string subject, string message);
    }
}
