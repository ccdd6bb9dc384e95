/*
 * Unit conversions: create, update, list and delete, listing target units linked to a source unit,
 * and converting a value between two units.
 */
using Kernel.Domain.DTO.Configuration.UnitConversions;

namespace Kernel.Domain.Interfaces;

public interface IUnitConversionService
{
    Task<UnitConversionViewModel> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<UnitConversionViewModel>> List();
    Task Delete(int id_unit_conversion);
    Task<List<UnitToViewModel>> GetLinkedUnits(int id_unit_from);
    /// <summary>
    /// value defaults to 1 when the caller omits it.
    /// </summary>
    Task<ConvertUnitModel> ConvertUnit(int id_unit_from, int id_unit_to, double value = 1);
}
