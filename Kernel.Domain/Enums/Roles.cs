namespace Kernel.Domain.Enums
{
    /// <summary>Role names the API authorises by.</summary>
    public enum Roles { User, Admin }
}
