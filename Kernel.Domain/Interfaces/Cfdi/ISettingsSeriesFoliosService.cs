/*
 * Create, update, delete and list series and folio settings. Listing is per branch, with document
 * type and status as nullable filters. Deletion takes the id_invoice_settings key.
 */
using Kernel.Domain.DTO.Configuration.Cfdi.SettingsSeriesFolios;

namespace Kernel.Domain.Interfaces.Cfdi
{
    public interface ISettingsSeriesFoliosService
    {
        Task Create(CreateSettingsSeriesFoliosViewModel model);
        Task UpdateSettingSeriesFolios(SettingsSeriesFoliosModel model);
        Task Delete(int id_invoice_settings);
        Task<List<SettingsSeriesFoliosViewModel>> ListSettingsSeriesFolios(int id_branch, int? id_type_document, bool? status);
    }
}
