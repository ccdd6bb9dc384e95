/*
 * Commercial line catalog entry with a name, optional rate, optional second id and deleted_at;
 * Branch links to it by id_commercial_line.
 */
namespace Kernel.Entities.Configuration;

public class CommercialLine
{
    public int id_commercial_line { get; set; }
    public int? id_dalvetix_commercial_line { get; set; }
    public string name { get; set; }
    public int? id_rate { get; set; }
    public DateTime? deleted_at { get; set; }
}
