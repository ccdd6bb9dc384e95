namespace Kernel.Domain.Interfaces
{
    public interface IPreparationTypeTransportService
    {
    }
}
