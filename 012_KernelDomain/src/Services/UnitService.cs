using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Units;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class UnitService(DbContextKernel context) : IUnitService
{
    public async Task<UnitViewModel> Create(CreateViewModel model)
    {
        var row = model.Copy(new Unit());
        context.Unit.Add(row);
        await context.SaveChangesAsync();
        return row.Copy<UnitViewModel>();
    }

    public async Task Update(UpdateViewModel model)
    {
        model.Copy(await Find(model.id_unit));
        await context.SaveChangesAsync();
    }

    public async Task<List<UnitViewModel>> List() => (await context.Unit.ToListAsync()).Select(x => x.Copy<UnitViewModel>()).ToList();

    public async Task Delete(int id_unit)
    {
        (await Find(id_unit)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<Unit> Find(int id) => await context.Unit.FirstOrDefaultAsync(x => x.id_unit == id) ?? throw new KernelNotFoundException("Unit not found");
}
