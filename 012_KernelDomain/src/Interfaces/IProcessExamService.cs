namespace Kernel.Domain.Interfaces
{
    public interface IProcessExamService
    {
    }
}
