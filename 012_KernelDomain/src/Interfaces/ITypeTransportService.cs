namespace Kernel.Domain.Interfaces
{
    public interface ITypeTransportService
    {
    }
}
