namespace Kernel.Entities.Configuration;

public class PrecodedText
{
    public int id_precoded_text { get; set; }
}
