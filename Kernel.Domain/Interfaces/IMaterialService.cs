/*
 * Materials: Create takes CreateMaterialViewModel, while Update reuses MaterialViewModel, the type
 * List returns.
 */
using Kernel.Domain.DTO.Configuration.Materials;

namespace Kernel.Domain.Interfaces;

public interface IMaterialService
{
    Task Create(CreateMaterialViewModel model);
    Task Update(MaterialViewModel model);
    Task<List<MaterialViewModel>> List();
    Task Delete(int id_material);
}
