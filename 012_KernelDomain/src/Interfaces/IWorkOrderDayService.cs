namespace Kernel.Domain.Interfaces
{
    public interface IWorkOrderDayService
    {
    }
}
