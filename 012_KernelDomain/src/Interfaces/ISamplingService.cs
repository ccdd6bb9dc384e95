namespace Kernel.Domain.Interfaces
{
    public interface ISamplingService
    {
    }
}
