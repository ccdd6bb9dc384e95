namespace Kernel.Domain.Interfaces
{
    public interface IMethodService
    {
    }
}
