namespace Kernel.Entities.Configuration;

public class CommercialLine
{
    public int id_commercial_line { get; set; }
}
