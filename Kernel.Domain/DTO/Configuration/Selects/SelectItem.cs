/*
 * An option for a select list: an integer value with its text label.
 */
namespace Kernel.Domain.DTO.Configuration.Selects;

public class SelectItem
{
    public int value { get; set; }
    public string label { get; set; }
}
