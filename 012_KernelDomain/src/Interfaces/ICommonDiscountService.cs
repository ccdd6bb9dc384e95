namespace Kernel.Domain.Interfaces
{
    public interface ICommonDiscountService
    {
    }
}
