/*
 * Entry point that loads appsettings.json, registers the kernel database context on SQL Server and
 * dispatches on the command-line arguments. With no arguments it prints a notice and stops before
 * any configuration is read. Only the exact pair sync updatemachine runs the machine update, and
 * the program blocks until that task finishes; any other arguments end the run quietly.
 */
using ETL.AlvoVo.UseCase;
using Kernel.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ETL.AlvoVo
{
    internal class Program
    {
        private static DbContextKernel? _context;
        private static IConfigurationRoot? _config;

        public static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("No Arguments");
                return;
            }

            _config = new ConfigurationBuilder()
            .AddJsonFile("appsettings.json", false)
            .Build();

            var services = new ServiceCollection();

            services.AddDbContext<DbContextKernel>
                   (options => options.UseSqlServer(_config.GetConnectionString("KernelDataBase")), ServiceLifetime.Scoped);

            _context = services.BuildServiceProvider().GetService<DbContextKernel>();

            // Arguments are lowercased in place, so SYNC UpdateMachine matches the checks below.
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = args[i].ToLower();
            }

            if (args[0] == "sync")
            {
                // A third argument makes this check fail, so nothing runs.
                if (args.Length == 2 && args[1] == "updatemachine")
                {
                    var machineUseCase = new MachineUseCase(_context);
                    machineUseCase.UpdateMachines().Wait();
                }
            }
        }
    }
}
