/*
 * Declares only its id_cfdi_related property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class CfdiRelated
{
    public int id_cfdi_related { get; set; }
}
