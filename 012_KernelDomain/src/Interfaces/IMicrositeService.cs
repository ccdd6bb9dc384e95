namespace Kernel.Domain.Interfaces
{
    public interface IMicrositeService
    {
    }
}
