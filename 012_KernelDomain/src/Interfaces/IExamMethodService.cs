namespace Kernel.Domain.Interfaces
{
    public interface IExamMethodService
    {
    }
}
