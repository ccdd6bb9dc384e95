/*
 * Holds one brand: its key id_brand, a nullable id_dalvetix_brand and its name.
 */
namespace Kernel.Domain.DTO.Configuration.Brands;

public class BrandView
{
    public int id_brand { get; set; }
    public int? id_dalvetix_brand { get; set; }
    public string name { get; set; }
}
