/*
 * CatNom catalogue operations forwarding to the CatalogueService base: create, update by
 * id_mic_nom, delete by id, and list as ListModel.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.CatNom;
using Kernel.Domain.Interfaces.Micro;

namespace Kernel.Domain.Services.Micro;

public class CatNomService : CatalogueService<Kernel.Entities.Configuration.Micro.CatNom>, ICatNomService
{
    public CatNomService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(CreateViewModel model) => Add(model);

    public Task Update(UpdateViewModel model) => Change(model.id_mic_nom, model);

    public Task<List<ListModel>> List() => All<ListModel>();

    public Task Delete(int id_mic_nom) => Remove(id_mic_nom);
}
