/*
 * Lists company turns read-only: List loads every row of the table and copies each into a view
 * model, with no filter and no ordering.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.CompanyTurn;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class CompanyTurnService : ICompanyTurnService
{
    private readonly DbContextKernel _context;

    public CompanyTurnService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task<List<CompanyTurnViewModel>> List() => (await _context.CompanyTurn.ToListAsync()).Select(x => x.Copy<CompanyTurnViewModel>()).ToList();
}
