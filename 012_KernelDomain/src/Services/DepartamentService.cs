using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Departaments;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class DepartamentService(DbContextKernel context) : IDepartamentService
{
    public async Task Create(DepartamentViewModel model)
    {
        var row = model.Copy(new Departament());
        context.Departament.Add(row);
        await context.SaveChangesAsync();
    }

    public async Task Update(DepartamentViewModel model)
    {
        model.Copy(await Find(model.id_departament));
        await context.SaveChangesAsync();
    }

    public async Task<List<DepartamentViewModel>> List() => (await context.Departament.ToListAsync()).Select(x => x.Copy<DepartamentViewModel>()).ToList();

    public async Task Delete(int id_departament)
    {
        (await Find(id_departament)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<Departament> Find(int id) => await context.Departament.FirstOrDefaultAsync(x => x.id_departament == id) ?? throw new KernelNotFoundException("Departament not found");
}
