namespace Kernel.Entities.Configuration;

public class Process
{
    public int id_process { get; set; }
}
