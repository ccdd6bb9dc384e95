/*
 * Manages rates on top of CatalogueService: listing and reading them with their rate type's name,
 * creating and updating them under a unique-name rule, deleting them, and exporting a rate's
 * prices to an Excel workbook. Check runs before every write. Besides rejecting a duplicate name,
 * it clears the default flag on the other rates when the incoming model is the default. It saves
 * nothing itself, so the cleared flags stay as tracked changes on the shared context.
 */
using ClosedXML.Excel;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Rates;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// Rates (price lists); one may be the default, the one used where no other applies.
/// </summary>
public class RateService : CatalogueService<Rate>, IRateService
{
    public RateService(DbContextKernel context) : base(context)
    {
    }

    public Task<List<RateViewModel>> List() => View(_context.Rates).ToListAsync();

    public async Task Create(CreateViewModel model)
    {
        // An id of 0 leaves no rate out of the name check, so every rate that already has this
        // name counts.
        await Check(model, 0);
        await Add(model);
    }

    public async Task Update(UpdateViewModel model)
    {
        // Find runs first so that a missing id throws not-found before Check can clear other
        // rates' default flags.
        await Find(model.id_rate);
        await Check(model, model.id_rate);
        await Change(model.id_rate, model);
    }

    public Task Delete(int id_rate) => Remove(id_rate);

    /// <summary>
    /// View's left join keeps a rate that has no type. prices counts the Price rows with this
    /// id_rate, and that count is queried only after the rate was found.
    /// </summary>
    public async Task<FindRateViewModel> GetRateId(int id_rate) => (await View(_context.Rates.Where(x => x.id_rate == id_rate)).FirstOrDefaultAsync() ?? throw new KernelNotFoundException("Rate not found"))
        .Copy(new FindRateViewModel { prices = await _context.Price.CountAsync(x => x.id_rate == id_rate) });

    // Writes the rate's prices to Storage/Temp/Rate<id>.xlsx and returns the file name.
    public async Task<string> CreateExcelRate(int id_rate)
    {
        var rate = await Find(id_rate);
        using var book = new XLWorkbook();
        var sheet = book.AddWorksheet("Rate");
        sheet.Cell(1, 1).Value = rate.name;
        // Row 1 holds the rate name and row 2 the header, with one row per priced item below it.
        // Each object[] is in the same column order as the header.
        sheet.Cell(2, 1).InsertData(new[] { new object[] { "Code", "Name", "Price", "Delivery time (h)" } }
            .Concat((await PriceService.Priced(_context, id_rate, null).ToListAsync()).Select(x => new object[] { x.code, x.name, x.price, x.delivery_time })));
        sheet.Columns().AdjustToContents();
        // The name depends only on the rate id, so a later export of the same rate overwrites the
        // earlier file.
        var name = $"Rate{id_rate}.xlsx";
        book.SaveAs(KernelStorage.PathFor("Temp", name));
        return name;
    }

    // Names are unique; a new default rate takes the place of the old one.
    private async Task Check(CreateViewModel model, int id_rate)
    {
        if (await _context.Rates.AnyAsync(x => x.id_rate != id_rate && x.name == model.name)) throw new KernelConflictException("A rate has this name");
        // Every current default is loaded and switched off, so at most this model is left as the
        // default once the changes are stored.
        if (model.is_default) await _context.Rates.Where(x => x.is_default).ForEachAsync(x => x.is_default = false);
    }

    /// <summary>
    /// DefaultIfEmpty turns this into a left join: a rate with no matching type still appears, with
    /// type_rate null.
    /// </summary>
    private IQueryable<RateViewModel> View(IQueryable<Rate> rates) =>
        from r in rates
        from t in _context.TypeRates.Where(t => t.id_type_rate == r.id_type_rate).DefaultIfEmpty()
        select new RateViewModel { id_rate = r.id_rate, id_type_rate = r.id_type_rate, name = r.name, is_default = r.is_default, type_rate = t.name };
}
