/*
 * Sets and checks user passwords. SetPassword only changes the entity in memory, so the caller
 * must save the context. Authenticate loads the user and recomputes the hash with the stored salt.
 */
using System.Security.Cryptography;
using System.Text;
using Kernel.Data;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Security;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Passwords are kept as an HMACSHA512 hash of the UTF-8 text keyed by a random salt.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        private readonly DbContextKernel _context;

        public AuthenticationService(DbContextKernel context)
        {
            _context = context;
        }

        public void SetPassword(User user, string password)
        {
            // A fresh 128-byte salt on each call makes the same password hash differently per user
            // and per change.
            user.password_salt = RandomNumberGenerator.GetBytes(128);
            user.password_hash = HMACSHA512.HashData(user.password_salt, Encoding.UTF8.GetBytes(password));
        }

        public async Task<User> Authenticate(string username, string password, bool by_email = false)
        {
            // Only the username side is lower-cased; with by_email the text is also compared as
            // given against the e-mail.
            var user = await _context.Users.FirstOrDefaultAsync(u => u.username == username.ToLower() || by_email && u.email == username);
            // An unknown user, a user with no salt and a wrong password all raise the same
            // exception.
            if (user?.password_salt == null || !HMACSHA512.HashData(user.password_salt, Encoding.UTF8.GetBytes(password)).SequenceEqual(user.password_hash))
                throw new KernelAuthenticationException("Wrong username or password");
            return user;
        }
    }
}
