/*
 * Relationship type catalog row with a code and a name.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class TypeRelationship
{
    public int id_type_releationship { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}
