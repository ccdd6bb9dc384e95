namespace Kernel.Domain.DTO.Configuration.Quoter;

public class GetQuoterModel
{
    public int id_quoter { get; set; }
    public bool send_email { get; set; }
}
