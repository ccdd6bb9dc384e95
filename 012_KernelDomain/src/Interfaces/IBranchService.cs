namespace Kernel.Domain.Interfaces
{
    public interface IBranchService
    {
    }
}
