/*
 * Declares only its id_class_product_service property and no other fields.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class ClasesProductServices
{
    public int id_class_product_service { get; set; }
}
