/*
 * Builds and runs a web host for the printer API, registering DBContextPrinter on SQL Server with
 * the KernelDataBase connection string, plus controllers and JWT bearer authentication. A request
 * passes routing, then authentication, then authorization, and then reaches a controller.
 * Authentication has to come before authorization so the token's user is known when access is
 * checked.
 */
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using PrinterAPI.Data;

namespace PrinterAPI
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateHostBuilder(args).Build().Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args).ConfigureWebHostDefaults(w => w
                .ConfigureServices((c, services) =>
                {
                    services.AddDbContext<DBContextPrinter>(options => options.UseSqlServer(c.Configuration.GetConnectionString("KernelDataBase")));
                    services.AddControllers();
                    // A token is accepted only if it is signed with the UTF-8 bytes of Jwt:Key,
                    // has not expired, and names the Jwt:Issuer value as both its issuer and its
                    // audience.
                    services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options => options.TokenValidationParameters = new TokenValidationParameters
                    {
                        ValidateIssuer = true,
                        ValidateAudience = true,
                        ValidateLifetime = true,
                        ValidateIssuerSigningKey = true,
                        ValidIssuer = c.Configuration["Jwt:Issuer"],
                        ValidAudience = c.Configuration["Jwt:Issuer"],
                        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(c.Configuration["Jwt:Key"]))
                    });
                })
                .Configure(app => app.UseRouting().UseAuthentication().UseAuthorization().UseEndpoints(e => e.MapControllers())));
    }
}
