namespace Kernel.Domain.Interfaces
{
    public interface IUserService
    {
    }
}
