namespace Kernel.Domain.Interfaces
{
    public interface ICommercialLineService
    {
    }
}
