namespace Kernel.Domain.Interfaces
{
    public interface INotificationService
    {
    }
}
