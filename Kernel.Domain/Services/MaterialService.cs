/*
 * Material catalogue operations, each forwarding straight to the CatalogueService base: create,
 * update by the model's id_material, delete by id, and list projected to MaterialViewModel.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Materials;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class MaterialService : CatalogueService<Material>, IMaterialService
{
    public MaterialService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(CreateMaterialViewModel model) => Add(model);

    public Task Update(MaterialViewModel model) => Change(model.id_material, model);

    public Task<List<MaterialViewModel>> List() => All<MaterialViewModel>();

    public Task Delete(int id_material) => Remove(id_material);
}
