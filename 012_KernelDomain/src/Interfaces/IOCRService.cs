namespace Kernel.Domain.Interfaces
{
    public interface IOCRService
    {
    }
}
