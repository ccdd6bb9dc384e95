/*
 * Runs one data-retrieval use case per process start. It loads appsettings.json, registers the
 * Entity Framework context for SQL Server using the "KernelDataBase" connection string, and
 * resolves a single context instance. It then picks the case by the first command-line argument
 * and blocks until that case finishes.
 */
using Kernel.Data;
using Kernel.Daemon.UseCase;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Kernel.Daemon
{
    class Program
    {
        private static void Main(string[] args)
        {
            // The JSON file is required, so Build throws if it is absent.
            IConfigurationRoot _config = new ConfigurationBuilder().AddJsonFile("appsettings.json").Build();
            ServiceCollection? services = new ServiceCollection();

            services.AddDbContext<DbContextKernel>(options => { options.UseSqlServer(_config.GetConnectionString("KernelDataBase")); }, ServiceLifetime.Scoped);
            // The context is resolved from the root provider, so this one instance serves the
            // whole run.
            DbContextKernel dbContextKernel = services.BuildServiceProvider().GetService<DbContextKernel>();

            // The first argument must be present. Values other than "1" through "7" match no case,
            // and the program exits without doing any work.
            switch (args[0])
            {
                case "1":
                    // Wait blocks synchronous Main until the case completes. Exceptions from the
                    // case arrive wrapped in an AggregateException.
                    new GetCommercialLinesCase(dbContextKernel, _config).Execute().Wait();
                    break;
                case "2":
                    new GetBranchesCase(dbContextKernel, _config).Execute().Wait();
                    break;
                case "3":
                    new GetAgreementsCase(dbContextKernel, _config).Execute().Wait();
                    break;
                case "4":
                    new GetMachinesCase(dbContextKernel, _config).Execute().Wait();
                    break;
                case "5":
                    new GetSamplingItemsCase(dbContextKernel, _config).Execute().Wait();
                    break;
                case "6":
                    new GetUsersCase(dbContextKernel, _config).Execute().Wait();
                    break;
                case "7":
                    new GetTransportsCase(dbContextKernel, _config).Execute().Wait();
                    break;
            }
        }
    }
}
