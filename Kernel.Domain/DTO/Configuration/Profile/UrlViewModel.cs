namespace Kernel.Domain.DTO.Configuration.Profile;

/// <summary>
/// A view of the access profile: its name and url.
/// </summary>
public class UrlViewModel
{
    public string name { get; set; }
    public string url { get; set; }
}
