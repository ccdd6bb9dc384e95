/*
 * Stores one-way factors between two units. CheckPair keeps each (from, to) pair unique on both
 * create and update. ConvertUnit accepts a conversion stored in either direction: it multiplies by
 * the factor when the stored direction matches the request and divides by it when the stored
 * direction is the reverse.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.UnitConversions;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class UnitConversionService : CatalogueService<UnitConversion>, IUnitConversionService
{
    public UnitConversionService(DbContextKernel context) : base(context)
    {
    }

    public async Task<UnitConversionViewModel> Create(CreateViewModel model)
    {
        // With id 0, every stored row with the same pair counts as a conflict, provided no row has
        // id 0.
        await CheckPair(model, 0);
        return (await Add(model)).Copy<UnitConversionViewModel>();
    }

    /// <summary>
    /// Inner joins leave out any conversion whose from or to unit has no Unit row.
    /// </summary>
    public Task<List<UnitConversionViewModel>> List() =>
        (from c in _context.UnitConversion
         join f in _context.Unit on c.id_unit_from equals f.id_unit
         join t in _context.Unit on c.id_unit_to equals t.id_unit
         select new UnitConversionViewModel { id_unit_conversion = c.id_unit_conversion, id_unit_from = c.id_unit_from, id_unit_to = c.id_unit_to, factor = c.factor, unit_from = f.name, unit_to = t.name }).ToListAsync();

    public async Task Update(UpdateViewModel model)
    {
        // The row is found first, and the pair check excludes this row's own id, so saving it with
        // an unchanged pair passes.
        var row = await Find(model.id_unit_conversion);
        await CheckPair(model, model.id_unit_conversion);
        model.Copy(row);
        await _context.SaveChangesAsync();
    }

    public Task Delete(int id_unit_conversion) => Remove(id_unit_conversion);

    public Task<List<UnitToViewModel>> GetLinkedUnits(int id_unit_from) =>
        (from c in _context.UnitConversion.Where(x => x.id_unit_from == id_unit_from)
         join u in _context.Unit on c.id_unit_to equals u.id_unit
         select new UnitToViewModel { id_unit_to = u.id_unit, name = u.name, factor = c.factor }).ToListAsync();

    // value in unit from times the factor gives it in unit to; a conversion stored the other way round divides.
    public async Task<ConvertUnitModel> ConvertUnit(int id_unit_from, int id_unit_to, double value = 1)
    {
        // Both directions are fetched in one query so the reverse can be used when the requested
        // direction is not stored.
        var rows = await _context.UnitConversion.Where(x => x.id_unit_from == id_unit_from && x.id_unit_to == id_unit_to || x.id_unit_from == id_unit_to && x.id_unit_to == id_unit_from).ToListAsync();
        // A row stored in the requested direction is preferred; otherwise the reverse row is used,
        // and if neither exists it throws.
        var c = rows.FirstOrDefault(x => x.id_unit_from == id_unit_from) ?? rows.FirstOrDefault() ?? throw new KernelNotFoundException("No conversion between these units");
        // With only g to mg stored at factor 1000, converting 500 from mg to g uses the reverse
        // row and gives 500 / 1000 = 0.5.
        return new ConvertUnitModel { id_unit_from = id_unit_from, id_unit_to = id_unit_to, value = c.id_unit_from == id_unit_from ? value * c.factor : value / c.factor };
    }

    /// <summary>
    /// Only the same direction is checked, so A to B and B to A can both be stored; ConvertUnit
    /// then uses the one that matches the request.
    /// </summary>
    private async Task CheckPair(CreateViewModel model, int id)
    {
        if (await _context.UnitConversion.AnyAsync(x => x.id_unit_conversion != id && x.id_unit_from == model.id_unit_from && x.id_unit_to == model.id_unit_to))
            throw new KernelConflictException("This conversion already exists");
    }
}
