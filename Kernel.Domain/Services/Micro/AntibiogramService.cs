/*
 * Keeps antibiograms and the antibiotics each one holds. Create and Update write the antibiogram
 * through the base class, then Link replaces its AntibiogramAntibiotic rows with the ids in the
 * model. The model's list is therefore the full set after every save. Both reads go through With,
 * which attaches each antibiogram's antibiotic ids.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.Antibiograms;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Micro;

public class AntibiogramService : CatalogueService<Antibiogram>, IAntibiogramService
{
    public AntibiogramService(DbContextKernel context) : base(context)
    {
    }

    /// <summary>
    /// The links need the id that the base Add returns, so Add must finish first.
    /// </summary>
    public async Task Create(AntibiogramViewModel model) => await Link((await Add(model)).id_mic_antibiogram, model.antibiotics);

    public async Task Update(AntibiogramViewModel model)
    {
        await Change(model.id_mic_antibiogram, model);
        // An empty antibiotics list removes every link of the antibiogram.
        await Link(model.id_mic_antibiogram, model.antibiotics);
    }

    public Task<List<AntibiogramViewModel>> List() => With(_context.Antibiogram);

    public Task Delete(int id_antibiogram) => Remove(id_antibiogram);

    /// <summary>
    /// Only antibiograms that a BacteriumAntibiogram row ties to this bacterium.
    /// </summary>
    public Task<List<AntibiogramViewModel>> GetAntibiogramFromBacterium(int id_mic_bacterium) =>
        With(_context.Antibiogram.Where(a => _context.BacteriumAntibiogram.Any(b => b.id_mic_bacterium == id_mic_bacterium && b.id_mic_antibiogram == a.id_mic_antibiogram)));

    /// <summary>
    /// Relink removes the links with this antibiogram id and adds one row per antibiotic id, all in
    /// one save.
    /// </summary>
    private Task Link(int id, List<int> antibiotics) =>
        _context.Relink<AntibiogramAntibiotic>(x => x.id_mic_antibiogram == id, antibiotics.Select(a => new AntibiogramAntibiotic { id_mic_antibiogram = id, id_mic_antibiotic = a }));

    // The antibiograms with the antibiotics (not deleted) each one holds.
    private async Task<List<AntibiogramViewModel>> With(IQueryable<Antibiogram> query)
    {
        // Links are loaded once, keeping only those whose antibiotic is still found in the
        // Antibiotic set.
        var links = await _context.AntibiogramAntibiotic.Where(l => _context.Antibiotic.Any(a => a.id_mic_antibiotic == l.id_mic_antibiotic)).ToListAsync();
        // Grouping happens in memory: links (1,5), (1,7) and (2,5) give antibiogram 1 the
        // antibiotics [5,7] and antibiogram 2 the list [5].
        return (await query.ToListAsync()).Select(a => a.Copy(new AntibiogramViewModel { antibiotics = links.Where(l => l.id_mic_antibiogram == a.id_mic_antibiogram).Select(l => l.id_mic_antibiotic).ToList() })).ToList();
    }
}
