/*
 * Read-only lookups: app-code methods by info analyte or by exam, and the Method entities
 * available.
 */
using Kernel.Domain.DTO.Configuration.AppCodeMethods;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Interfaces;

public interface IAppCodeMethodService
{
    Task<List<AppCodeMethodView>> ListFromInfoAnalyte(int id_info_analyte);
    Task<List<AppCodeMethodView>> ListFromExam(int id_exam);
    Task<List<Method>> ListMethodsAvailables();
}
