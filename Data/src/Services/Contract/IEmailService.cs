using Models.Dto;

namespace Data.Services.Contract
{
    public interface IEmailService
    {
        /// <summary>
        /// Fills the template the data names with its parameters, in the language when one is given, and mails it.
        /// </summary>
        Task Send(EmailTemplateData data, string? language = null);
    }
}
