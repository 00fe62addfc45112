/*
 * Sends one HTML email over SMTP with MailKit, using the EmailSettings configuration section and
 * reading host, port, sender and credentials on each call. It connects with SSL, authenticates and
 * sends through the asynchronous MailKit calls, then disconnects after the send attempt. It
 * reports the outcome as a bool rather than throwing, so callers must check the result.
 */
using Data.Services.Contract;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using System;
using System.Threading.Tasks;
using Models.Dto;

namespace Data.Services.Implementation
{
    public class EmailServices : IEmailServices
    {

        private readonly IConfiguration _configuration;
        private readonly ILogger<EmailServices> _logger;
        public EmailServices(IConfiguration configuration,
            ILogger<EmailServices> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        public async Task<bool> SendEmailAsync(string email, string subject, string message)
        {
            try
            {
                // Retrieve configuration settings
                var smtpHost = _configuration["EmailSettings:SmtpServer"];
                // A missing or non-numeric port makes int.Parse throw, which the outer catch turns
                // into false.
                var smtpPort = int.Parse(_configuration["EmailSettings:SmtpPort"]);
                var senderName = _configuration["EmailSettings:SenderName"];
                var senderEmail = _configuration["EmailSettings:SenderEmail"];

                var smtpUsername = _configuration["EmailSettings:SmtpUsername"];
                var smtpPass = _configuration["EmailSettings:SmtpPassword"];

                _logger.LogInformation("Sending email to: {Email}", email);

                var emailMessage = new MimeMessage();
                emailMessage.From.Add(new MailboxAddress(senderName, senderEmail));
                emailMessage.To.Add(new MailboxAddress("", email));
                emailMessage.Subject = subject;
                emailMessage.Body = new TextPart("html") { Text = message };

                using (var client = new SmtpClient())
                {
                    _logger.LogInformation("Connecting to SMTP server");
                    await client.ConnectAsync(smtpHost, smtpPort, true);

                    _logger.LogInformation("Authenticating");
                    await client.AuthenticateAsync(smtpUsername, smtpPass);

                    // Only the send itself sits in this block, so the server is disconnected after
                    // a send attempt whether it succeeds or fails. Errors from connecting or
                    // authenticating go straight to the outer catch, and the using block releases
                    // the client.
                    try
                    {
                        _logger.LogInformation("Sending email");
                        await client.SendAsync(emailMessage);
                        _logger.LogInformation("Email sent successfully");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Error while sending email");
                        throw;
                    }
                    finally
                    {
                        await client.DisconnectAsync(true);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error inside EmailServices");
                return false;
            }
        }

    }
}
