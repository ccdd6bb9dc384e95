/*
 * Manages the invoice series settings of branches. Create and UpdateSettingSeriesFolios both run
 * the Unique check before handing the model to the base class's Add or Change, and Delete goes
 * straight to Remove. The list joins each setting to its document type to get the type's name.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Cfdi.SettingsSeriesFolios;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces.Cfdi;
using Kernel.Entities.Configuration.CfdiCatalogs;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Cfdi
{
    /// <summary>
    /// A branch's invoice series per document type; folio is the next folio to stamp. A series is used once
    /// per branch and document type.
    /// </summary>
    public class SettingsSeriesFoliosService : CatalogueService<InvoiceSettings>, ISettingsSeriesFoliosService
    {
        public SettingsSeriesFoliosService(DbContextKernel context) : base(context) { }

        /// <summary>
        /// Looks for another row with the same branch, document type and series. The id is the row
        /// being edited, so an update does not clash with itself; Create passes 0. A match throws
        /// KernelConflictException before anything is written.
        /// </summary>
        private async Task Unique(CreateSettingsSeriesFoliosViewModel model, int id)
        {
            if (await _context.InvoiceSettings.AnyAsync(x => x.id_branch == model.id_branch && x.id_type_document == model.id_type_document && x.serie == model.serie && x.id_invoice_settings != id))
                throw new KernelConflictException($"Serie {model.serie} is already set for this branch and document type");
        }

        public async Task Create(CreateSettingsSeriesFoliosViewModel model)
        {
            await Unique(model, 0);
            await Add(model);
        }

        public async Task UpdateSettingSeriesFolios(SettingsSeriesFoliosModel model)
        {
            await Unique(model, model.id_invoice_settings);
            await Change(model.id_invoice_settings, model);
        }

        public Task Delete(int id_invoice_settings) => Remove(id_invoice_settings);

        /// <summary>
        /// Both filters are optional: a null document type or a null status matches all. The inner
        /// join leaves out settings whose document type has no row in TypeDocument, and results are
        /// ordered by series.
        /// </summary>
        public Task<List<SettingsSeriesFoliosViewModel>> ListSettingsSeriesFolios(int id_branch, int? id_type_document, bool? status) =>
            (from s in _context.InvoiceSettings
             join t in _context.TypeDocument on s.id_type_document equals t.id_type_document
             where s.id_branch == id_branch && (id_type_document == null || s.id_type_document == id_type_document) && (status == null || s.status == status)
             orderby s.serie
             select new SettingsSeriesFoliosViewModel { id_invoice_settings = s.id_invoice_settings, id_branch = s.id_branch, id_type_document = s.id_type_document, type_document = t.name, serie = s.serie, folio = s.folio, status = s.status }).ToListAsync();
    }
}
