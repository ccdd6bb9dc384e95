/*
 * Morphology catalogue operations forwarding to the CatalogueService base: create, update by
 * id_mic_morphology, delete by id, and list as MorphologyViewModel.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.Morphologys;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Entities.Configuration.Micro;

namespace Kernel.Domain.Services.Micro;

public class MorphologyService : CatalogueService<Morphology>, IMorphologyService
{
    public MorphologyService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(MorphologyViewModel model) => Add(model);

    public Task Update(MorphologyViewModel model) => Change(model.id_mic_morphology, model);

    public Task<List<MorphologyViewModel>> List() => All<MorphologyViewModel>();

    public Task Delete(int id_morphology) => Remove(id_morphology);
}
