namespace Kernel.Domain.Interfaces
{
    public interface IInvoicesService
    {
    }
}
