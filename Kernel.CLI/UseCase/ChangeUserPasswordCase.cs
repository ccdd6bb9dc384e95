/*
 * Resets an existing user's password from the console. Execute first loops until the typed
 * username, lowercased, matches a stored user. It then loops until a password of at least eight
 * characters is given. Finally it loads that user, lets the authentication service set the
 * password on it and saves through the shared context.
 */
using Kernel.Data;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.CLI.UseCase
{
    public class ChangeUserPasswordCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;
        private IUserService _userService;
        private IEmailService _emailService;
        private IAuthenticationService _authService;

        public ChangeUserPasswordCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
            _emailService = new EmailService(config);
            _authService = new AuthenticationService(context);
            _userService = new UserService(context, config, _emailService, _authService, null);
        }

        public async Task Execute()
        {
            string username;
            bool validUsername = false;
            do
            {
                Console.Write($"Username: ");
                // The input is lowercased before the lookup, so Admin and ADMIN are both searched
                // as admin.
                username = Console.ReadLine().ToLower();

                if (await _context.Users.Where(u => u.username == username).AnyAsync() == false)
                {
                    Console.WriteLine();
                    Console.WriteLine("No exist a User this Username");
                    continue;
                }

                validUsername = true;
            }
            while (!validUsername);

            string password;
            var validPassword = false;
            do
            {
                Console.WriteLine();
                Console.Write("Password: ");
                // Only length is checked: a 7-character entry is rejected and the prompt repeats,
                // while an 8-character one is accepted.
                if ((password = Console.ReadLine()).Length < 8)
                {
                    Console.WriteLine("The Password must be have a least 8 Characters");
                    continue;
                }
                validPassword = true;
            }
            while (!validPassword);

            // The user is fetched again because the loop above only tested existence. The fetched
            // entity is tracked by the context, so whatever SetPassword changes on it is persisted
            // by SaveChangesAsync.
            var user = await _context.Users.Where(u => u.username == username).FirstOrDefaultAsync();
            _authService.SetPassword(user, password);
            await _context.SaveChangesAsync();
            Console.WriteLine();
            Console.WriteLine("The Password has been changed successfully");
            // Waits for Enter so the message stays visible before the menu clears the screen.
            Console.ReadLine();
        }
    }
}
