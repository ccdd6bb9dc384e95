/*
 * Sets a user's password and authenticates asynchronously by username and password. The by_email
 * flag defaults to false.
 */
using Kernel.Entities.Security;

namespace Kernel.Domain.Interfaces
{
    public interface IAuthenticationService
    {
        void SetPassword(User user, string password);
        Task<User> Authenticate(string username, string password, bool by_email = false);
    }
}
