/*
 * Declares only its id_unit property and no other fields.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class CfdiUnits
{
    public int id_unit { get; set; }
}
