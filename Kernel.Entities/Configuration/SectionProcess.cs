/*
 * Join row in tr_section_processes that links one section to one process.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_section_processes")]
public class SectionProcess
{
    [Key] public int id_section_process { get; set; }
    public int id_section { get; set; }
    public int id_process { get; set; }
}
