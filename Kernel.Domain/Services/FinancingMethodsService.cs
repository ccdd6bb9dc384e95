/*
 * Returns every financing method as a view model. The whole table is loaded first, and each row is
 * then mapped with Copy in memory.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.FinancingMethods;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class FinancingMethodsService : IFinancingMethodsService
{
    private readonly DbContextKernel _context;

    public FinancingMethodsService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task<List<FinancingMethodsViewModel>> List() => (await _context.FinancingMethods.ToListAsync()).Select(x => x.Copy<FinancingMethodsViewModel>()).ToList();
}
