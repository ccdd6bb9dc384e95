namespace Kernel.Domain.Interfaces
{
    public interface ITransportService
    {
    }
}
