/*
 * Reads the Additional table, either every row or the one with the given id. The filter runs in
 * the database query. Each loaded entity is then copied into an AdditionalViewModel in memory.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Additional;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class AdditionalService : IAdditionalService
{
    private readonly DbContextKernel _context;

    public AdditionalService(DbContextKernel context)
    {
        _context = context;
    }

    // id_additional 0 lists them all.
    public async Task<List<AdditionalViewModel>> List(int id_additional) => (await _context.Additional.Where(x => id_additional == 0 || x.id_additional == id_additional).ToListAsync()).Select(x => x.Copy<AdditionalViewModel>()).ToList();
}
