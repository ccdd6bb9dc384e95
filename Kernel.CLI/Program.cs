/*
 * Runs an interactive console menu over the kernel database. It reads the KernelDataBase
 * connection string from appsettings.json, which must be present, and registers the EF Core
 * context against SQL Server. The chosen use case receives that one context and runs to completion
 * before the menu is shown again. The loop ends only on option 4.
 */
using Kernel.CLI.UseCase;
using Kernel.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Kernel.CLI
{
    class Program
    {
        static void Main(string[] args)
        {
            var _config = new ConfigurationBuilder()
            .AddJsonFile("appsettings.json", false)
            .Build();

            var _serviceCollections = new ServiceCollection();
            _serviceCollections.AddDbContext<DbContextKernel>(options =>
            {
                options.UseSqlServer(_config.GetConnectionString("KernelDataBase"));
            }, ServiceLifetime.Scoped);

            var _serviceProvider = _serviceCollections.BuildServiceProvider();

            // Inicializa Los Servicios.
            var _context = _serviceProvider.GetService<DbContextKernel>();

            var salir = false;
            while (!salir)
            {
                Console.WriteLine("CLI Kernel");
                Console.WriteLine();
                Console.WriteLine("1.- Create a User");
                Console.WriteLine("2.- User Change Password");
                Console.WriteLine("3.- Copy Agreement Exams");
                Console.WriteLine("4.- Exit");
                Console.WriteLine();
                Console.Write("Choose an option: ");

                var opcionElegida = Console.ReadLine();
                Console.Clear();

                // Input other than 1 to 4 matches no case, so the screen is cleared and the menu
                // is simply shown again.
                switch (opcionElegida)
                {
                    case "1":
                        // Wait blocks until the asynchronous use case finishes, because Main is
                        // synchronous and the next menu must not appear earlier.
                        new CreateUserCase(_context, _config).Execute().Wait();
                        break;
                    case "2":
                        new ChangeUserPasswordCase(_context, _config).Execute().Wait();
                        break;
                    case "3":
                        new CopyAgreementExamsCase(_context, _config).Execute().Wait();
                        break;
                    case "4":
                        salir = true;
                        break;
                }
                Console.Clear();
            }
        }

    }
}
