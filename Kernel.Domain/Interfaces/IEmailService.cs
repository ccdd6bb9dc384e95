/*
 * Sends mail asynchronously. One overload adds a single attachment given as a string.
 */
namespace Kernel.Domain.Interfaces
{
    public interface IEmailService
    {
        Task Send(string to, string subject, string body);
        Task Send(string to, string subject, string body, string attachment);
    }
}
