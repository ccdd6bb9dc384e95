/*
 * Named line of a QuoterDeterminations record, with a decimal price and an integer quantity.
 */
namespace Kernel.Entities.Configuration.Micro;

public class QuoterDeterDetails
{
    public int id_quoter_deter_detail { get; set; }
    public int id_quoter_determination { get; set; }
    public string name { get; set; }
    public decimal price { get; set; }
    public int quantity { get; set; }
}
