/*
 * Declares only its id_cfdi_cancellation property and no other fields.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class CfdiCancellations
{
    public int id_cfdi_cancellation { get; set; }
}
