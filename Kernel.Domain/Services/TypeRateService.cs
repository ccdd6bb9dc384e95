/*
 * Lists rate types read-only: the whole table is loaded, then each row is copied into a view model
 * in memory, with no ordering.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.TypeRates;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class TypeRateService : ITypeRateService
{
    private readonly DbContextKernel _context;

    public TypeRateService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task<List<TypeRateViewModel>> List() => (await _context.TypeRates.ToListAsync()).Select(x => x.Copy<TypeRateViewModel>()).ToList();
}
