/*
 * Declares only its id_division property and no other fields.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class Division
{
    public int id_division { get; set; }
}
