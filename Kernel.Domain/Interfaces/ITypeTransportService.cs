/*
 * Transport types: create, update, list and delete, plus GetPreparations listing preparation
 * entries for one type id.
 */
using Kernel.Domain.DTO.Configuration.TypeTransports;

namespace Kernel.Domain.Interfaces;

public interface ITypeTransportService
{
    Task<TypeTransportViewModel> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<TypeTransportViewModel>> List();
    Task Delete(int id_type_transport);
    Task<List<PreparationsTypeTransportViewModel>> GetPreparations(int id_type_transport);
}
