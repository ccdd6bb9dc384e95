using System.Net.Mail;
using Kernel.Domain.Interfaces;
using Microsoft.Extensions.Configuration;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Sends mail through the SMTP server named by Email:Host and Email:Port, from Email:From.
    /// </summary>
    public class EmailService : IEmailService
    {
        private readonly IConfiguration _config;

        public EmailService(IConfiguration config)
        {
            _config = config;
        }

        public async Task Send(string to, string subject, string body)
        {
            using var client = new SmtpClient(_config["Email:Host"], int.Parse(_config["Email:Port"]));
            await client.SendMailAsync(new MailMessage(_config["Email:From"], to, subject, body));
        }

        // The same with a file attached; to may hold several addresses separated by commas.
        public async Task Send(string to, string subject, string body, string attachment)
        {
            using var client = new SmtpClient(_config["Email:Host"], int.Parse(_config["Email:Port"]));
            using var message = new MailMessage(_config["Email:From"], to, subject, body);
            message.Attachments.Add(new Attachment(attachment));
            await client.SendMailAsync(message);
        }
    }
}
