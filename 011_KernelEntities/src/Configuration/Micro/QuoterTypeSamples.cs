namespace Kernel.Entities.Configuration.Micro;

public class QuoterTypeSamples
{
    public int id_quoter_type_samples { get; set; }
}
