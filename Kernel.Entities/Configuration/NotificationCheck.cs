/*
 * Records a user's check of a Notification, with its time.
 */
namespace Kernel.Entities.Configuration;

public class NotificationCheck
{
    public int id_notification { get; set; }
    public int id_user { get; set; }
    public DateTime created_at { get; set; }
}
