/*
 * An entity keyed by id_additional, holding a name and a decimal price.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Additional
{
    [Key] public int id_additional { get; set; }
    public string name { get; set; }
    public decimal price { get; set; }
}
