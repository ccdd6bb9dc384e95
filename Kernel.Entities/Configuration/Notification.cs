/*
 * Notification message with an alert title and a creation time.
 */
namespace Kernel.Entities.Configuration;

public class Notification
{
    public int id_notification { get; set; }
    public string message { get; set; }
    public string title_alert { get; set; }
    public DateTime created_at { get; set; }
}
