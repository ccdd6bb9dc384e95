/*
 * Declares only its id_cfdi_tax property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class CfdiTaxes
{
    public int id_cfdi_tax { get; set; }
}
