/*
 * Lists the UseCfdi catalogue: the whole table is read into memory and each entity is turned into
 * a UseCfdiViewModel through the Copy utility, unfiltered and unordered.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.UseCfdi;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class UseCfdiService : IUseCfdiService
{
    private readonly DbContextKernel _context;

    public UseCfdiService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task<List<UseCfdiViewModel>> List() => (await _context.UseCfdi.ToListAsync()).Select(x => x.Copy<UseCfdiViewModel>()).ToList();
}
