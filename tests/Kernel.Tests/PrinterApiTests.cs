/*
 * Checks sign-in for printer points in the separate printer API against the kernel's own test
 * database. The kernel API seeds and deletes points. A printer API host is pointed at the same
 * connection string. Login and token refresh are then exercised over HTTP, and the issued JWTs are
 * read back to check their role and id claims.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using Kernel.Entities.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using PrinterAPI.DTO;

namespace Kernel.Tests;

public class PrinterApiTests
{
    [Fact]
    public async Task PrinterPointSignsInAndRefreshes()
    {
        using var kernel = new KernelApi();
        var point = new PrinterPoint { username = "Caja2" };
        var deleted = new PrinterPoint { username = "caja3" };
        using (var db = kernel.Context())
        {
            // Three points are saved so that their generated ids exist before the deletion. With
            // "caja1" stored first, a login that simply returned the first row would fail the id
            // check below.
            db.PrinterPoint.AddRange(new PrinterPoint { username = "caja1" }, point, deleted);
            db.SaveChanges();
        }
        // The deletion goes through the kernel's admin endpoint, so the printer API sees whatever
        // that endpoint leaves behind.
        await ApiCalls.Send(await kernel.SignedIn(admin: true), "DELETE", $"api/PrinterPoints/{deleted.id_printer_point}");
        // The printer app's connection string is replaced with the kernel test database, so both
        // hosts read the same seeded rows.
        using var printer = new WebApplicationFactory<PrinterAPI.Program>().WithWebHostBuilder(b =>
            b.ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:KernelDataBase"] = kernel.Database })));
        var client = printer.CreateClient();
        // A deleted point can no longer sign in.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.PostAsJsonAsync("api/Users/Login", new { username = "caja3" })).StatusCode);
        // "CAJA2" still finds the row stored as "Caja2", so the username match ignores case.
        var login = await (await client.PostAsJsonAsync("api/Users/Login", new { username = "CAJA2" })).Content.ReadFromJsonAsync<LoginResultModel>();
        Assert.Equal(("Éxito", point.id_printer_point), (login.msg, login.id_printer_point));
        Assert.Contains(new JwtSecurityTokenHandler().ReadJwtToken(login.token).Claims, c => c.Type == ClaimTypes.Role && c.Value == "Printer");
        client.DefaultRequestHeaders.Add("Authorization", "Bearer " + login.token);
        // Refresh takes only the bearer token from the login. It must return the same point and
        // carry its id as the name-identifier claim.
        var refresh = await (await client.PostAsync("api/Users/Refresh", null)).Content.ReadFromJsonAsync<LoginResultModel>();
        Assert.Equal(point.id_printer_point, refresh.id_printer_point);
        Assert.Contains(new JwtSecurityTokenHandler().ReadJwtToken(refresh.token).Claims, c => c.Type == ClaimTypes.NameIdentifier && c.Value == $"{point.id_printer_point}");
    }

    [Fact]
    public async Task RefreshWithoutATokenIsUnauthorized()
    {
        // No database override is given here; the unauthenticated call is refused all the same.
        using var printer = new WebApplicationFactory<PrinterAPI.Program>();
        Assert.Equal(HttpStatusCode.Unauthorized, (await printer.CreateClient().PostAsync("api/Users/Refresh", null)).StatusCode);
    }
}
