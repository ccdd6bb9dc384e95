/*
 * Service for external laboratories. Create, Update and Delete return nothing, the list and the
 * single-laboratory lookup return view models, and GetTestExternalLaboratory lists exams by
 * laboratory id.
 */
using Kernel.Domain.DTO.Configuration.ExternalLaboratories;

namespace Kernel.Domain.Interfaces;

public interface IExternalLaboratoriesService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_external_laboratory);
    Task<List<ExternalLaboratoriesViewModel>> List();
    Task<ExternalLaboratoriesViewModel> GetInformationLaboratory(int id_external_laboratory);
    Task<List<ListExamsModel>> GetTestExternalLaboratory(int id_external_laboratory);
}
