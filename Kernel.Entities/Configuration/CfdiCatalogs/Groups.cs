/*
 * Declares only its id_group property and no other fields.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class Groups
{
    public int id_group { get; set; }
}
