namespace Kernel.Tests;

public class ConfigurationTests
{
    [Fact]
    public async Task Logo_answers_with_the_image_and_the_request_is_logged()
    {
        using var api = new KernelApi();
        var response = await api.CreateClient().GetAsync("/api/Configuration/Logo");

        Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
        Assert.Equal(File.ReadAllBytes("Storage/Images/DefaultLogo/logo.png"), await response.Content.ReadAsByteArrayAsync());
        using var context = api.Context();
        var log = Assert.Single(context.Logs);
        Assert.Equal(("GET", "/api/Configuration/Logo", 200), (log.method, log.path, log.status_code));
    }
}
