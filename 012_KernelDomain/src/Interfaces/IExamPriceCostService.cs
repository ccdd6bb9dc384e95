namespace Kernel.Domain.Interfaces
{
    public interface IExamPriceCostService
    {
    }
}
