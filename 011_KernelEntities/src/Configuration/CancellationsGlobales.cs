namespace Kernel.Entities.Configuration;

public class CancellationsGlobales
{
    public int id_cancellation_global { get; set; }
}
