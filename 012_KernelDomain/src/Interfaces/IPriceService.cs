namespace Kernel.Domain.Interfaces
{
    public interface IPriceService
    {
    }
}
