/*
 * Creates notifications from a message and title, fetches them for a user id, and marks one
 * checked for that user.
 */
using Kernel.Domain.DTO.Configuration.Notifications;

namespace Kernel.Domain.Interfaces
{
    public interface INotificationService
    {
        Task CreateNotification(string message, string titleAlert);
        Task<NotificationsViewModel> GetNotifications(int idUser);
        Task CheckNotification(int idUser, int idNotification);
    }
}
