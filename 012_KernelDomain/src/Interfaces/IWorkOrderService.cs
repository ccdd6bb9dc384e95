namespace Kernel.Domain.Interfaces
{
    public interface IWorkOrderService
    {
    }
}
