namespace Kernel.Entities.Configuration.Micro;

public class QuoterDeterDetails
{
    public int id_quoter_deter_detail { get; set; }
}
