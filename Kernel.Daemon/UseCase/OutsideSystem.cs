using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;

namespace Kernel.Daemon.UseCase
{
    /// <summary>
    /// Reads a catalogue from the outside system that keeps it: GET {Url}{catalogue}?token={Token},
    /// with Url and Token from the system's section of appsettings.json, answered as a JSON list.
    /// </summary>
    static class OutsideSystem
    {
        public static async Task<List<T>> List<T>(IConfiguration config, string system, string catalogue) =>
            await new HttpClient().GetFromJsonAsync<List<T>>($"{config[system + ":Url"]}{catalogue}?token={Uri.EscapeDataString(config[system + ":Token"])}");
    }
}
