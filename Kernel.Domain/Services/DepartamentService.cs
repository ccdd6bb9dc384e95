/*
 * Passes department create, update, list and delete straight to the base catalogue class, with no
 * checks of its own. Update names the row by the model's id_departament.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Departaments;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class DepartamentService : CatalogueService<Departament>, IDepartamentService
{
    public DepartamentService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(DepartamentViewModel model) => Add(model);

    public Task Update(DepartamentViewModel model) => Change(model.id_departament, model);

    public Task<List<DepartamentViewModel>> List() => All<DepartamentViewModel>();

    public Task Delete(int id_departament) => Remove(id_departament);
}
