/*
 * Hosts Kernel.API in memory through WebApplicationFactory, with ConnectionStrings:KernelDataBase
 * pointing at a new database file in the temp folder and the caller's settings laid on top. Tests
 * seed and check rows through Context, which opens the same connection string. They get authorized
 * clients from SignedIn, which creates a user through the app's own IUserService and then logs in
 * over HTTP.
 */
using Kernel.API;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Kernel.Data;
using Kernel.Domain.DTO.Security.Users;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Kernel.Tests;

/// <summary>
/// Kernel.API hosted in memory on a fresh database file of its own, with the settings given over its appsettings.json.
/// </summary>
public class KernelApi : WebApplicationFactory<Startup>
{
    /// <summary>
    /// A new GUID per instance gives each factory its own database file name, so two instances
    /// never share rows.
    /// </summary>
    public readonly string Database = $"Data Source={Path.Combine(Path.GetTempPath(), $"kernel-{Guid.NewGuid():N}.db")}";
    private readonly Dictionary<string, string> _settings;

    public KernelApi(Dictionary<string, string> settings = null)
    {
        // Without settings, only the database override applies.
        _settings = settings ?? new();
    }

    /// <summary>
    /// In-memory sources added later win over earlier ones and over appsettings.json, so any key in
    /// the caller's settings, even the connection string, overrides what came before.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:KernelDataBase"] = Database }).AddInMemoryCollection(_settings));

    /// <summary>
    /// Each call builds a new context the caller must dispose. It lives outside the host's
    /// services, so the app sees its saved rows only through the database.
    /// </summary>
    public DbContextKernel Context() => new((DbContextOptions<DbContextKernel>)new DbContextOptionsBuilder<DbContextKernel>().UseSqlServer(Database).Options);

    /// <summary>A client signed in through api/Users/Login as a new user (an admin if asked).</summary>
    public async Task<HttpClient> SignedIn(bool admin)
    {
        // Uses a fresh user name per call, so one factory can sign in several users without
        // clashing.
        var username = $"user{Guid.NewGuid():N}";
        // Reading Services builds the host if needed; the user service comes from a scope that
        // ends once the user is created.
        using (var scope = Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<IUserService>().Create(new CreateViewModel { username = username, password = "password1", is_admin = admin });
        var client = CreateClient();
        var login = await client.PostAsJsonAsync("api/Users/Login", new { username, password = "password1" });
        // The login response's "token" becomes the bearer token on every later request from this
        // client.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("token").GetString());
        return client;
    }
}
