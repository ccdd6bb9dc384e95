namespace Kernel.Entities.Configuration;

public class Notification
{
    public int id_notification { get; set; }
}
