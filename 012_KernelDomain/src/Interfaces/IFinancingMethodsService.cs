namespace Kernel.Domain.Interfaces
{
    public interface IFinancingMethodsService
    {
    }
}
