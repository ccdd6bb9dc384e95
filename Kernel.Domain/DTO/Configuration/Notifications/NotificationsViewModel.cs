/*
 * A user's notification feed. unread is a count set on its own and is not computed from the
 * is_checked flags of the list sent with it.
 */
namespace Kernel.Domain.DTO.Configuration.Notifications;

public class NotificationsViewModel
{
    public int unread { get; set; }
    public List<NotificationView> notifications { get; set; }
}

public class NotificationView
{
    public int id_notification { get; set; }
    public string message { get; set; }
    public string title_alert { get; set; }
    public DateTime created_at { get; set; }
    public bool is_checked { get; set; }
}
