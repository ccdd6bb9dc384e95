namespace Kernel.Domain.Interfaces
{
    public interface IAuthenticationService
    {
    }
}
