using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Section
{
    [Key] public int id_section { get; set; }
    public string name { get; set; }
    public string abbreviation { get; set; }
}
