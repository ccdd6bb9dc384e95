/*
 * Exposes Area as a plain catalogue through CatalogueService. Rows are built and changed by
 * copying same-named DTO properties, and Delete only stamps deleted_at, so the rows stay in the
 * table.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Areas;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class AreaService : CatalogueService<Area>, IAreaService
{
    public AreaService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(AreaViewModel model) => Add(model);

    public Task Update(AreaViewModel model) => Change(model.id_area, model);

    public Task<List<AreaViewModel>> List() => All<AreaViewModel>();

    public Task Delete(int id_area) => Remove(id_area);
}
