/*
 * Read-only catalog lookups, each returning a list asynchronously. Tax regimes are filtered by
 * version and two optional person-type flags. Uses are filtered by tax regime and person type, and
 * months by an optional periodicity.
 */
using Kernel.Domain.DTO.Configuration.Cfdi.Catalogs;

namespace Kernel.Domain.Interfaces.Cfdi
{
    public interface ICfdiCatalogsService
    {
        Task<List<ListTypeDocument>> ListTypeDocuments();
        Task<List<ListCoins>> ListCoins();
        Task<List<TaxRegimeViewModel>> ListTaxRegime(string version, bool? physical_person, bool? moral_person);
        Task<List<ListUseCfdiModel>> ListUseCfdi(int id_tax_regime, bool physical_person);
        Task<List<ListCfdiPeriodicity>> ListCfdiPeriodicities();
        Task<List<ListCfdiMonth>> ListMonths(int? id_periodicity);
        Task<List<ListTypeRelationship>> ListRelationships();
    }
}
