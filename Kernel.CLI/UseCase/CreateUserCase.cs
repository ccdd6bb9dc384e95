/*
 * Creates a new administrator user from console input. Execute loops until a lowercased username
 * that is not yet stored is entered, and then until the password has at least eight characters. It
 * reads an email and builds the user. The authentication service sets the password on the entity
 * before it is added to the shared context and saved.
 */
using Kernel.Data;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Services;
using Kernel.Entities.Security;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.CLI.UseCase
{
    public class CreateUserCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;
        private IEmailService _emailService;
        private IAuthenticationService _authService;
        private IUserService _userService;

        public CreateUserCase(DbContextKernel context, IConfiguration config)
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
                // Lowercasing before the lookup means Bob is checked, and later stored, as bob.
                username = Console.ReadLine().ToLower();

                // A username already present in Users sends the user back to the prompt.
                if (await _context.Users.Where(u => u.username == username).AnyAsync() == true)
                {
                    Console.WriteLine();
                    Console.WriteLine("Exist another User with the same Username");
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
                // Only length is checked, so any entry of 8 characters or more passes.
                if ((password = Console.ReadLine()).Length < 8)
                {
                    Console.WriteLine("The Password must be have a least 8 Characters");
                    continue;
                }
                validPassword = true;
            }
            while (!validPassword);

            string email;
            var validEmail = false;
            // The loop condition is false after the first pass, so the email is read once and
            // stored as typed, without any check.
            do
            {
                Console.WriteLine();
                Console.Write("Email: ");
                email = Console.ReadLine();
                validEmail = false;
            }
            while (validEmail);

            // Every user created here gets is_admin set to true.
            var user = new User()
            {
                is_admin = true,
                username = username,
                email = email
            };
            // SetPassword is applied before Add, so the user is inserted by a single save with its
            // password already set.
            _authService.SetPassword(user, password);

            _context.Add(user);
            await _context.SaveChangesAsync();
            Console.WriteLine();
            Console.WriteLine("The User has been created successfully");
            // Waits for Enter so the confirmation stays visible before the menu clears the screen.
            Console.ReadLine();
        }
    }
}
