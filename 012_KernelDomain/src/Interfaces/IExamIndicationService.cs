namespace Kernel.Domain.Interfaces
{
    public interface IExamIndicationService
    {
    }
}
