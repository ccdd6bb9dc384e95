/*
 * Named transport with an optional id_helen_transport outside id and a deletion time.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Transport
{
    [Key] public int id_transport { get; set; }
    public string name { get; set; }
    public int? id_helen_transport { get; set; }
    public DateTime? deleted_at { get; set; }
}
