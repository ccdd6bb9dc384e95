/*
 * Declares only its id_cfdi_payment property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class CfdiPayments
{
    public int id_cfdi_payment { get; set; }
}
