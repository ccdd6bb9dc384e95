/*
 * Named sampling item with an optional outside id, id_helen_sampling_item.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class SamplingItem
{
    [Key] public int id_sampling_items { get; set; }
    public string name { get; set; }
    public int? id_helen_sampling_item { get; set; }
}
