namespace Kernel.Domain.Interfaces
{
    public interface IRoomService
    {
    }
}
