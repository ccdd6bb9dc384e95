namespace Kernel.Domain.Interfaces
{
    public interface ISellerService
    {
    }
}
