/*
 * Lists municipalities belonging to a given state id.
 */
using Kernel.Domain.DTO.Configuration.Municipality;

namespace Kernel.Domain.Interfaces;

public interface IMunicipalityService
{
    Task<List<MunicipalityViewModel>> List(int id_state);
}
