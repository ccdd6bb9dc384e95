namespace Kernel.Domain.DTO.Security.User;

/// <summary>
/// Result of a sign-in: the token, or none while the e-mailed second-factor code is awaited.
/// </summary>
public class TokenViewModel
{
    public int id_user { get; set; }
    public string username { get; set; }
    public bool is_admin { get; set; }
    public bool two_factor { get; set; }
    public string token { get; set; }
}
