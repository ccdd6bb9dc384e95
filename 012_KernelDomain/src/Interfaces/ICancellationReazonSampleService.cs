namespace Kernel.Domain.Interfaces
{
    public interface ICancellationReazonSampleService
    {
    }
}
