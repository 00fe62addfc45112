/*
 * Builds and sends an HTML email from EmailTemplateData. Send picks the body: a template file when
 * a name is given, otherwise PlanHtml. It fills the body in through the localization service when
 * a language is supplied, or by plain {{Key}} placeholder replacement otherwise, and passes
 * subject and body to SendEmailAsync. That method reads the SMTP settings from configuration on
 * each call, connects, authenticates and sends with MailKit, and reports failure as false, which
 * Send turns into an exception.
 */
using Data.Services.Contract;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MimeKit;
using MailKit.Net.Smtp;
using Models.Dto;
using System.IO;
using System.Threading.Tasks;

namespace Data.Services.Implementation
{
    public class EmailService : IEmailService
    {
        private readonly IConfiguration _configuration;
        private ILogger<EmailService> _logger = null;
        private readonly ILocalizationService localizationService;

        public EmailService(IConfiguration configuration, ILogger<EmailService> logger, ILocalizationService localizationService)
        {
            _configuration = configuration;
            _logger = logger;
            this.localizationService = localizationService;
        }


        public async Task Send(EmailTemplateData data, string? language = null)
        {
            // A named template file replaces PlanHtml entirely. With neither a template nor
            // PlanHtml, the body is empty.
            var html = data.PlanHtml ?? string.Empty;
            if (!string.IsNullOrEmpty(data.EmailTemplateName))
            {
                html = await GetTemplate(data.ServerPath, data.EmailTemplateName);
            }

            // With a language, the localization service returns both the subject and the body,
            // overwriting data.Subject, and the placeholder replacement below is skipped.
            if (!string.IsNullOrEmpty(language))
            {
                (data.Subject, html) = localizationService.GetLocalizedEmailTemplate(html, data.Subject, language, data.Parameters);
            }
            else
            {
                // Parameters must not be null on this path. Each key is wrapped in double braces,
                // so a parameter Name = "Ann" turns "Hi {{Name}}" into "Hi Ann". Placeholders with
                // no matching key stay in the text unchanged.
                foreach (var param in data.Parameters)
                {
                    html = html.Replace("{{" + param.Key + "}}", param.Value);
                }
            }

            // SendEmailAsync logs failures and returns false instead of throwing; a failed send is
            // raised here, so the caller does not take it for a delivered email.
            if (!await SendEmailAsync(data.ReceiverEmail, data.Subject, html))
            {
                throw new Exception("The email could not be sent");
            }
        }

        private async Task<string> GetTemplate(string serverPath, string templatePath)
        {
            // Path.Combine joins the server path and the template name, so the template is read
            // relative to serverPath.
            return await File.ReadAllTextAsync(Path.Combine(serverPath, templatePath), default);
        }

        private async Task<bool> SendEmailAsync(string email, string subject, string message)
        {
            try
            { 
                var smtpHost = _configuration["EmailSettings:SmtpServer"];
                // A missing or non-numeric port makes int.Parse throw. The outer catch turns that
                // into false, and Send then throws.
                var smtpPort = int.Parse(_configuration["EmailSettings:SmtpPort"]);
                var senderName = _configuration["EmailSettings:SenderName"];
                var senderEmail = _configuration["EmailSettings:SenderEmail"];
                var smtpUsername = _configuration["EmailSettings:SmtpUsername"];
                var smtpPass = _configuration["EmailSettings:SmtpPassword"];

                _logger.LogInformation("*************** ########: calling MimeMessage Setup: ");
                var emailMessage = new MimeMessage();
                emailMessage.From.Add(new MailboxAddress(senderName, senderEmail));
                emailMessage.To.Add(new MailboxAddress("", email));
                emailMessage.Subject = subject;
                emailMessage.Body = new TextPart("html") { Text = message };

                using (var client = new SmtpClient())
                {
                    _logger.LogInformation("*************** ########: calling ConnectAsync(): ");
                    // The third argument asks MailKit to use SSL from the moment of connecting.
                    client.Connect(smtpHost, smtpPort, true);
                    _logger.LogInformation("*************** ########: calling AuthenticateAsync(): ");
                    client.Authenticate(smtpUsername, smtpPass);
                    // Send failures are logged and rethrown, so the finally block still
                    // disconnects before the outer catch records the error and returns false.
                    try
                    {
                        _logger.LogInformation("*************** ########: calling SendAsync(): ");
                        client.Send(emailMessage);
                        _logger.LogInformation("*************** ########: EMAIL SENT!!!!!!!");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogInformation("******** ERROR ******* ########: ERROR WHILE SENDING EMAIL: ");
                        _logger.LogInformation($"Error While trying to sending");
                        _logger.LogError(ex.Message);
                        throw;
                    }
                    finally
                    {
                        client.Disconnect(true);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogInformation("Error inside EmailService:  ");
                _logger.LogError(ex.Message);
                _logger.LogError(ex?.InnerException?.Message);
                return false;
            }
        }
    }
}
