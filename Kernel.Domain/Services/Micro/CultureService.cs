/*
 * Keeps cultures and the bacteria that grow in each. Create and Update write the culture through
 * the base class, then Link replaces all its CultureBacterium rows with the model's bacteria ids.
 * List attaches to each culture the ids of its linked bacteria.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.Cultures;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Micro;

public class CultureService : CatalogueService<Culture>, ICultureService
{
    public CultureService(DbContextKernel context) : base(context)
    {
    }

    /// <summary>
    /// Link needs the new culture's id, so it runs only after the base Add returns.
    /// </summary>
    public async Task Create(CultureViewModel model) => await Link((await Add(model)).id_mic_culture, model.bacteria);

    public async Task Update(CultureViewModel model)
    {
        await Change(model.id_mic_culture, model);
        // An empty bacteria list leaves the culture with no links.
        await Link(model.id_mic_culture, model.bacteria);
    }

    // The cultures with the bacteria (not deleted) that grow in each.
    public async Task<List<CultureViewModel>> List()
    {
        // All links are loaded in one query; links whose bacterium is no longer found in Bacterium
        // are dropped.
        var links = await _context.CultureBacterium.Where(l => _context.Bacterium.Any(b => b.id_mic_bacterium == l.id_mic_bacterium)).ToListAsync();
        return (await _context.Culture.ToListAsync()).Select(c => c.Copy(new CultureViewModel { bacteria = links.Where(l => l.id_mic_culture == c.id_mic_culture).Select(l => l.id_mic_bacterium).ToList() })).ToList();
    }

    public Task Delete(int id_mic_culture) => Remove(id_mic_culture);

    /// <summary>
    /// The old links are removed and the new ones added in a single save.
    /// </summary>
    private Task Link(int id, List<int> bacteria) =>
        _context.Relink<CultureBacterium>(x => x.id_mic_culture == id, bacteria.Select(b => new CultureBacterium { id_mic_culture = id, id_mic_bacterium = b }));
}
