/*
 * Link row pairing id_use_cfdi with id_tax_regime, the TaxRegime key.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class TaxRegimeUseCfdi
{
    public int id_use_cfdi { get; set; }
    public int id_tax_regime { get; set; }
}
