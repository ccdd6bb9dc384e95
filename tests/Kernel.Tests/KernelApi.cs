using Kernel.API;
using Kernel.Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Tests;

/// <summary>
/// Kernel.API hosted in memory on a fresh database file of its own.
/// </summary>
public class KernelApi : WebApplicationFactory<Startup>
{
    public readonly string Database = $"Data Source={Path.Combine(Path.GetTempPath(), $"kernel-{Guid.NewGuid():N}.db")}";

    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:KernelDataBase"] = Database }));

    public DbContextKernel Context() => new((DbContextOptions<DbContextKernel>)new DbContextOptionsBuilder<DbContextKernel>().UseSqlServer(Database).Options);
}
