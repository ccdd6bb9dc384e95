namespace Kernel.Domain.Interfaces
{
    public interface ISampleService
    {
    }
}
