/*
 * Send fails the test on any non-success status and returns the parsed reply. Status only returns
 * the code, so tests can expect 401, 404 or 409.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Kernel.Tests;

/// <summary>Calls to the API that the tests share.</summary>
public static class ApiCalls
{
    public static async Task<JsonElement> Send(HttpClient client, string method, string url, object body = null)
    {
        var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body == null ? null : JsonContent.Create(body) });
        var text = await response.Content.ReadAsStringAsync();
        // The reply text becomes the failure message, so a failed call shows the server's error.
        Assert.True(response.IsSuccessStatusCode, text);
        // An empty body gives a default JsonElement, which callers must not read.
        return text == "" ? default : JsonDocument.Parse(text).RootElement;
    }

    public static async Task<HttpStatusCode> Status(HttpClient client, string method, string url, object body = null) =>
        (await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = JsonContent.Create(body) })).StatusCode;

    /// <summary>
    /// Example: [{name:"a"},{name:"b"}] gives "a,b", and a JSON null prints as empty, so results
    /// "ok" and null give "ok,".
    /// </summary>
    public static string Column(JsonElement rows, string name = "name") => string.Join(",", rows.EnumerateArray().Select(x => x.GetProperty(name).ToString()));
}
