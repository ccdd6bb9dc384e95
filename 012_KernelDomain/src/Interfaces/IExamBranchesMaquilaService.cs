namespace Kernel.Domain.Interfaces
{
    public interface IExamBranchesMaquilaService
    {
    }
}
