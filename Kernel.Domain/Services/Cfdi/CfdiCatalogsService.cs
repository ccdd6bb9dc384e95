/*
 * Serves the CFDI tax catalogues as lists to pick from. Each public method builds a query over one
 * catalogue table, with optional filters, and hands it to the private List helper. That helper
 * orders the rows by their code in the database, loads them and copies each into its view model.
 * No method writes, and every list comes back sorted by code.
 */
using System.Linq.Expressions;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Cfdi.Catalogs;
using Kernel.Domain.Interfaces.Cfdi;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration.CfdiCatalogs;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Cfdi
{
    /// <summary>The SAT catalogues a CFDI draws on, each listed by code.</summary>
    public class CfdiCatalogsService : ICfdiCatalogsService
    {
        private readonly DbContextKernel _context;

        public CfdiCatalogsService(DbContextKernel context)
        {
            _context = context;
        }

        /// <summary>
        /// The ordering is part of the query, so it runs in the database. Copy then maps each
        /// loaded entity into a new V, which is why V needs a parameterless constructor. An empty
        /// table gives an empty list.
        /// </summary>
        private async Task<List<V>> List<T, V>(IQueryable<T> rows, Expression<Func<T, string>> code) where V : new() =>
            (await rows.OrderBy(code).ToListAsync()).Select(x => x.Copy<V>()).ToList();

        public Task<List<ListTypeDocument>> ListTypeDocuments() => List<TypeDocument, ListTypeDocument>(_context.TypeDocument, x => x.code);

        public Task<List<ListCoins>> ListCoins() => List<Coins, ListCoins>(_context.Coins, x => x.code);

        /// <summary>
        /// A null flag drops that filter, so (version, null, true) returns every regime of the
        /// version that allows moral persons, whatever its physical flag. The version is always
        /// compared.
        /// </summary>
        public Task<List<TaxRegimeViewModel>> ListTaxRegime(string version, bool? physical_person, bool? moral_person) =>
            List<TaxRegime, TaxRegimeViewModel>(_context.TaxRegime.Where(x => x.version == version
                && (physical_person == null || x.physical_person == physical_person) && (moral_person == null || x.moral_person == moral_person)), x => x.code);

        // Uses the regime allows, for a physical person or else for a moral one.
        public Task<List<ListUseCfdiModel>> ListUseCfdi(int id_tax_regime, bool physical_person) =>
            List<Kernel.Entities.Configuration.UseCfdi, ListUseCfdiModel>(_context.UseCfdi.Where(u => _context.TaxRegimeUseCfdi.Any(t => t.id_use_cfdi == u.id_use_cfdi && t.id_tax_regime == id_tax_regime)
                && (physical_person ? u.physical_person : u.moral_person)), x => x.code);

        public Task<List<ListCfdiPeriodicity>> ListCfdiPeriodicities() => List<CfdiPeriodicity, ListCfdiPeriodicity>(_context.CfdiPeriodicity, x => x.code);

        /// <summary>
        /// A null periodicity matches every month row; any other value keeps only the months of
        /// that periodicity.
        /// </summary>
        public Task<List<ListCfdiMonth>> ListMonths(int? id_periodicity) =>
            List<CfdiMonths, ListCfdiMonth>(_context.CfdiMonths.Where(x => id_periodicity == null || x.id_periodicity == id_periodicity), x => x.code);

        public Task<List<ListTypeRelationship>> ListRelationships() => List<TypeRelationship, ListTypeRelationship>(_context.TypeRelationship, x => x.code);
    }
}
