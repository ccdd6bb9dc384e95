/*
 * Municipality row with a name, belonging to a state by id_state.
 */
namespace Kernel.Entities.Configuration;

public class Municipality
{
    public int id_municipality { get; set; }
    public int id_state { get; set; }
    public string name { get; set; }
}
