namespace Kernel.Domain.Interfaces
{
    public interface IMineRioService
    {
    }
}
