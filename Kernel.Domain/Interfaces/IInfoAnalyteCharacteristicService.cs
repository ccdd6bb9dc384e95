/*
 * Info analytes and characteristics share one view type, InfoAnalyteCharacteristicView. Each kind
 * has its own create and update, while one Delete takes an id_info_analyte and four list methods
 * return the shared view.
 */
using Kernel.Domain.DTO.Configuration.Exams;
using Kernel.Domain.DTO.Configuration.InfoAnalytes;

namespace Kernel.Domain.Interfaces;

public interface IInfoAnalyteCharacteristicService
{
    Task CreateAnalyte(CreateUpdateAnalyteViewModel model);
    /// <summary>
    /// Both update methods take a valid_updated flag and return an UpdateInfoAnalyteResult, whereas
    /// both creates return nothing.
    /// </summary>
    Task<UpdateInfoAnalyteResult> UpdateAnalyte(CreateUpdateAnalyteViewModel model, bool valid_updated);
    Task CreateCharacteristic(CreateUpdateCharacteristicViewModel model);
    Task<UpdateInfoAnalyteResult> UpdateCharacteristic(CreateUpdateCharacteristicViewModel model, bool valid_updated);
    Task Delete(int id_info_analyte);
    Task<List<InfoAnalyteCharacteristicView>> ListAnalytes();
    Task<List<InfoAnalyteCharacteristicView>> ListCharacteristics();
    Task<List<InfoAnalyteCharacteristicView>> ListFromExam(int id_exam);
    Task<List<InfoAnalyteCharacteristicView>> ListFromExamMethods(int id_exam);
}
