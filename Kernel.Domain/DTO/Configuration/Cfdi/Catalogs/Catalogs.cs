/*
 * Defines catalogue rows that share code and name from CatalogItem, each adding its own int key,
 * and the series and folio settings of a branch for one document type. The settings classes build
 * by inheritance: the create model has no key, SettingsSeriesFoliosModel adds id_invoice_settings,
 * and the view model adds the type_document text for display.
 */
namespace Kernel.Domain.DTO.Configuration.Cfdi.Catalogs
{
    public class CatalogItem
    {
        public string code { get; set; }
        public string name { get; set; }
    }

    public class ListTypeDocument : CatalogItem { public int id_type_document { get; set; } }
    public class ListCoins : CatalogItem { public int id_coin { get; set; } }
    public class TaxRegimeViewModel : CatalogItem { public int id_tax_regime { get; set; } }
    public class ListUseCfdiModel : CatalogItem { public int id_use_cfdi { get; set; } }
    public class ListCfdiPeriodicity : CatalogItem { public int id_periodicity { get; set; } }
    public class ListCfdiMonth : CatalogItem { public int id_month { get; set; } }
    public class ListTypeRelationship : CatalogItem { public int id_type_releationship { get; set; } }
}

namespace Kernel.Domain.DTO.Configuration.Cfdi.SettingsSeriesFolios
{
    public class CreateSettingsSeriesFoliosViewModel
    {
        public int id_branch { get; set; }
        public int id_type_document { get; set; }
        public string serie { get; set; }
        /// <summary>
        /// folio is an int here, while ListInvoices carries folio as a string.
        /// </summary>
        public int folio { get; set; }
        /// <summary>
        /// A non-nullable bool, so a request that omits status binds it as false.
        /// </summary>
        public bool status { get; set; }
    }

    public class SettingsSeriesFoliosModel : CreateSettingsSeriesFoliosViewModel { public int id_invoice_settings { get; set; } }
    public class SettingsSeriesFoliosViewModel : SettingsSeriesFoliosModel { public string type_document { get; set; } }
}
