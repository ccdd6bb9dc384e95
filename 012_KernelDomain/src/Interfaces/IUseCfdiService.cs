namespace Kernel.Domain.Interfaces
{
    public interface IUseCfdiService
    {
    }
}
