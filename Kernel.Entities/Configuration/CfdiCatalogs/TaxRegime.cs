/*
 * Maps table cfdi_cat_tax_regime: a tax regime code and name, with a version string and flags for
 * physical and moral person.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Kernel.Entities.Configuration.CfdiCatalogs;

[Table("cfdi_cat_tax_regime")]
public class TaxRegime
{
    [Key] public int id_tax_regime { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public string version { get; set; }
    public bool physical_person { get; set; }
    public bool moral_person { get; set; }
}
