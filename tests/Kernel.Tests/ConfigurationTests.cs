/*
 * Checks that the logo endpoint serves the default PNG and that each request, body included, is
 * stored as a row in the Logs table.
 */
namespace Kernel.Tests;

public class ConfigurationTests
{
    [Fact]
    public async Task Logo_answers_with_the_image_and_the_request_is_logged()
    {
        using var api = new KernelApi();
        var response = await api.CreateClient().GetAsync("/api/Configuration/Logo");

        Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
        // The response bytes must equal the default logo file on disk.
        Assert.Equal(File.ReadAllBytes("Storage/Images/DefaultLogo/logo.png"), await response.Content.ReadAsByteArrayAsync());
        using var context = api.Context();
        var log = Assert.Single(context.Logs);
        Assert.Equal(("GET", "/api/Configuration/Logo", 200), (log.method, log.path, log.status_code));
    }

    [Fact]
    public async Task A_long_request_body_is_logged_whole()
    {
        using var api = new KernelApi();
        // The 100,000-character username must be stored in full in the log's body column.
        var body = $"{{\"username\": \"{new string('a', 100000)}\"}}";
        await api.CreateClient().PostAsync("/api/Users/Login", new StringContent(body, System.Text.Encoding.UTF8, "application/json"));
        using var context = api.Context();
        Assert.Equal(body, context.Logs.Single().body);
    }
}
