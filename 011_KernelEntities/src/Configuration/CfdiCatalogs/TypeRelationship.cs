namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class TypeRelationship
{
    public int id_type_releationship { get; set; }
}
