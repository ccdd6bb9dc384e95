namespace Kernel.Domain.Interfaces
{
    public interface IExamService
    {
    }
}
