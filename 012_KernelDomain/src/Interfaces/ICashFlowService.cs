namespace Kernel.Domain.Interfaces
{
    public interface ICashFlowService
    {
    }
}
