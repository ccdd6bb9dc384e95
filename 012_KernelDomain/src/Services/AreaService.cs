using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Areas;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class AreaService(DbContextKernel context) : IAreaService
{
    public async Task Create(AreaViewModel model)
    {
        var row = model.Copy(new Area());
        context.Area.Add(row);
        await context.SaveChangesAsync();
    }

    public async Task Update(AreaViewModel model)
    {
        model.Copy(await Find(model.id_area));
        await context.SaveChangesAsync();
    }

    public async Task<List<AreaViewModel>> List() => (await context.Area.ToListAsync()).Select(x => x.Copy<AreaViewModel>()).ToList();

    public async Task Delete(int id_area)
    {
        (await Find(id_area)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<Area> Find(int id) => await context.Area.FirstOrDefaultAsync(x => x.id_area == id) ?? throw new KernelNotFoundException("Area not found");
}
