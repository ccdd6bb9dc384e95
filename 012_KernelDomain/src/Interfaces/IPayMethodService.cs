namespace Kernel.Domain.Interfaces
{
    public interface IPayMethodService
    {
    }
}
