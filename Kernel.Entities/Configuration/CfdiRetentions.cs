/*
 * Declares only its id_cfdi_retention property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class CfdiRetentions
{
    public int id_cfdi_retention { get; set; }
}
