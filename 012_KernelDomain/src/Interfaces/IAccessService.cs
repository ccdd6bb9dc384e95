namespace Kernel.Domain.Interfaces
{
    public interface IAccessService
    {
    }
}
