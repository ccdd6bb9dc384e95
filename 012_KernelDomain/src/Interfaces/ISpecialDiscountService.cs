namespace Kernel.Domain.Interfaces
{
    public interface ISpecialDiscountService
    {
    }
}
