namespace Kernel.Domain.Interfaces
{
    public interface IExamProductionCostService
    {
    }
}
