namespace Kernel.Domain.Interfaces
{
    public interface IPrinterPointService
    {
    }
}
