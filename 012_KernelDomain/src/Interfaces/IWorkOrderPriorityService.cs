namespace Kernel.Domain.Interfaces
{
    public interface IWorkOrderPriorityService
    {
    }
}
