namespace Kernel.Entities.Configuration.Micro;

public class QuoterDeterminations
{
    public int id_quoter_determination { get; set; }
}
