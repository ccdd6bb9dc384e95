namespace Kernel.Domain.Interfaces
{
    public interface IQuoterService
    {
    }
}
