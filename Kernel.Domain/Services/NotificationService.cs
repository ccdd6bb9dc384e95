/*
 * Keeps notifications and the record of who has read them. CreateNotification stores one stamped
 * with local time. GetNotifications returns all of them newest first, flagged for one user by
 * whether a NotificationCheck row exists, with the unchecked ones counted. CheckNotification adds
 * that row after making sure the notification exists.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Notifications;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Notifications go to every user; each user marks the ones read by a check row of their own.
    /// </summary>
    public class NotificationService : INotificationService
    {
        private readonly DbContextKernel _context;

        public NotificationService(DbContextKernel context)
        {
            _context = context;
        }

        public async Task CreateNotification(string message, string titleAlert)
        {
            _context.Notification.Add(new Notification { message = message, title_alert = titleAlert, created_at = DateTime.Now });
            await _context.SaveChangesAsync();
        }

        public async Task<NotificationsViewModel> GetNotifications(int idUser)
        {
            // is_checked runs as a subquery per notification, so a user with no check rows sees
            // every notification unread; unread is then counted over the loaded list, with no
            // second query.
            var list = await _context.Notification.OrderByDescending(x => x.id_notification).Select(x => new NotificationView
            {
                id_notification = x.id_notification, message = x.message, title_alert = x.title_alert, created_at = x.created_at,
                is_checked = _context.NotificationCheck.Any(c => c.id_notification == x.id_notification && c.id_user == idUser)
            }).ToListAsync();
            return new NotificationsViewModel { notifications = list, unread = list.Count(x => !x.is_checked) };
        }

        // Checking one already checked changes nothing.
        public async Task CheckNotification(int idUser, int idNotification)
        {
            if (!await _context.Notification.AnyAsync(x => x.id_notification == idNotification)) throw new KernelNotFoundException("Notification not found");
            // Returning early means a second call for the same user and notification adds no
            // further check row.
            if (await _context.NotificationCheck.AnyAsync(x => x.id_notification == idNotification && x.id_user == idUser)) return;
            _context.NotificationCheck.Add(new NotificationCheck { id_notification = idNotification, id_user = idUser, created_at = DateTime.Now });
            await _context.SaveChangesAsync();
        }
    }
}
