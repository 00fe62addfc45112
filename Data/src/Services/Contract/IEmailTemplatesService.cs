/*
 * Contract for reading an HTML email template from a file path.
 */
namespace Data.Services.Contract
{
    public interface IEmailTemplatesService
    {
        string LoadHtmlTemplate(string filePath);
    }
}
