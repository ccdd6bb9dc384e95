/*
 * Department CRUD where create and update both take DepartamentViewModel, and delete is by
 * id_departament.
 */
using Kernel.Domain.DTO.Configuration.Departaments;

namespace Kernel.Domain.Interfaces;

public interface IDepartamentService
{
    Task Create(DepartamentViewModel model);
    Task Update(DepartamentViewModel model);
    Task<List<DepartamentViewModel>> List();
    Task Delete(int id_departament);
}
