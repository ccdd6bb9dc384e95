/*
 * Section with a name and an abbreviation, an optional id_helen_section outside id, an
 * is_imagenology flag and a deletion time.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Section
{
    [Key] public int id_section { get; set; }
    public string name { get; set; }
    public string abbreviation { get; set; }
    public int? id_helen_section { get; set; }
    public bool is_imagenology { get; set; }
    public DateTime? deleted_at { get; set; }
}
