/*
 * Declares only its id_type_unit property and no other fields.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class TypeUnits
{
    public int id_type_unit { get; set; }
}
