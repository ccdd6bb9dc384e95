using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Materials;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class MaterialService(DbContextKernel context) : IMaterialService
{
    public async Task Create(CreateMaterialViewModel model)
    {
        var row = model.Copy(new Material());
        context.Material.Add(row);
        await context.SaveChangesAsync();
    }

    public async Task Update(MaterialViewModel model)
    {
        model.Copy(await Find(model.id_material));
        await context.SaveChangesAsync();
    }

    public async Task<List<MaterialViewModel>> List() => (await context.Material.ToListAsync()).Select(x => x.Copy<MaterialViewModel>()).ToList();

    public async Task Delete(int id_material)
    {
        (await Find(id_material)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<Material> Find(int id) => await context.Material.FirstOrDefaultAsync(x => x.id_material == id) ?? throw new KernelNotFoundException("Material not found");
}
