/*
 * Precoded texts: create, update, delete, lookup by text type, reading and rewriting the display
 * order within a type, and per-analyte availability.
 */
using Kernel.Domain.DTO.Configuration.PrecodedTexts;

namespace Kernel.Domain.Interfaces;

public interface IPrecodedTextService
{
    Task<PrecodedTextViewModel> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<PrecodedTextViewModel>> List();
    Task Delete(int id_precoded_text);
    Task<List<PrecodedTextViewModel>> GetFromTypePrecodedText(int id_type_precoded_text);
    Task<List<ChangeOrderPrecodedText>> ListOrderPrecodedText(int id_type_precoded_text);
    /// <summary>
    /// Takes the type id with a list of ChangeOrderPrecodedText, the shape ListOrderPrecodedText
    /// returns.
    /// </summary>
    Task UpdateListOrderPrecodedText(int id_type_precoded_text, List<ChangeOrderPrecodedText> model);
    Task CreateOrUpdateAvailables(CreateOrUpdateAvailable model);
    Task<List<PrecodedTextViewModel>> ListPrecodedTextFromAnalyte(int id_analyte);
}
