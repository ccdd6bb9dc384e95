namespace Kernel.Domain.Interfaces
{
    public interface IReturnReasonService
    {
    }
}
