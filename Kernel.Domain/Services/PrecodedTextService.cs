/*
 * Manages preset texts grouped by type, each with an order that sets where it shows, and records
 * which texts each analyte may use. Reads go through View, which sorts by order and maps to the
 * view model, often after OfType limits them to one type. Create appends after the type's current
 * highest order, and UpdateListOrderPrecodedText writes the orders a caller sends.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PrecodedTexts;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class PrecodedTextService : CatalogueService<PrecodedText>, IPrecodedTextService
{
    public PrecodedTextService(DbContextKernel context) : base(context)
    {
    }

    public Task<List<PrecodedTextViewModel>> List() => View(_context.PrecodedText);

    public Task<List<PrecodedTextViewModel>> GetFromTypePrecodedText(int id_type_precoded_text) => View(OfType(id_type_precoded_text));

    // A new text goes last in its type.
    public async Task<PrecodedTextViewModel> Create(CreateViewModel model)
    {
        // MaxAsync over int? gives null for a type with no texts, so its first text gets order 1;
        // a type whose highest order is 4 gives 5.
        var row = model.Copy(new PrecodedText { order = (await OfType(model.id_type_precoded_text).MaxAsync(x => (int?)x.order) ?? 0) + 1 });
        _context.PrecodedText.Add(row);
        await _context.SaveChangesAsync();
        return row.Copy<PrecodedTextViewModel>();
    }

    public Task Update(UpdateViewModel model) => Change(model.id_precoded_text, model);

    public Task Delete(int id_precoded_text) => Remove(id_precoded_text);

    public Task<List<ChangeOrderPrecodedText>> ListOrderPrecodedText(int id_type_precoded_text) => OfType(id_type_precoded_text).OrderBy(x => x.order)
        .Select(x => new ChangeOrderPrecodedText { id_precoded_text = x.id_precoded_text, text = x.text, order = x.order }).ToListAsync();

    public async Task UpdateListOrderPrecodedText(int id_type_precoded_text, List<ChangeOrderPrecodedText> model)
    {
        var rows = await OfType(id_type_precoded_text).ToListAsync();
        // Only the texts named in model change; the others keep their order, and an id from
        // another type throws before anything is saved.
        foreach (var m in model)
            (rows.FirstOrDefault(x => x.id_precoded_text == m.id_precoded_text) ?? throw new KernelNotFoundException("PrecodedText not found in this type")).order = m.order;
        await _context.SaveChangesAsync();
    }

    // The texts given become the only ones the analyte may use.
    public async Task CreateOrUpdateAvailables(CreateOrUpdateAvailable model)
    {
        // The removals and additions share one SaveChangesAsync, so the old set is replaced in a
        // single save; an empty ids_precoded_text leaves the analyte with no texts.
        _context.AnalytePrecodedText.RemoveRange(_context.AnalytePrecodedText.Where(x => x.id_analyte == model.id_analyte));
        _context.AnalytePrecodedText.AddRange(model.ids_precoded_text.Select(id => new AnalytePrecodedText { id_analyte = model.id_analyte, id_precoded_text = id }));
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Texts linked to the analyte may belong to several types and are sorted by order alone, so
    /// types interleave.
    /// </summary>
    public Task<List<PrecodedTextViewModel>> ListPrecodedTextFromAnalyte(int id_analyte) =>
        View(_context.PrecodedText.Where(x => _context.AnalytePrecodedText.Any(a => a.id_analyte == id_analyte && a.id_precoded_text == x.id_precoded_text)));

    private IQueryable<PrecodedText> OfType(int id_type_precoded_text) => _context.PrecodedText.Where(x => x.id_type_precoded_text == id_type_precoded_text);

    private static Task<List<PrecodedTextViewModel>> View(IQueryable<PrecodedText> texts) => texts.OrderBy(x => x.order)
        .Select(x => new PrecodedTextViewModel { id_precoded_text = x.id_precoded_text, id_type_precoded_text = x.id_type_precoded_text, text = x.text, order = x.order }).ToListAsync();
}
