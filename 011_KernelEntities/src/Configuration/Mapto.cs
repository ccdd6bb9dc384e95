namespace Kernel.Entities.Configuration;

public class Mapto
{
    public string loinc { get; set; }
}
