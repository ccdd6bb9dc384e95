/*
 * Declares only its id_product_service property and no other fields.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class CfdiProductsServices
{
    public int id_product_service { get; set; }
}
