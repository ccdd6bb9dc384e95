/*
 * Returns every print type, loading the whole table and copying each row into a PrintTypeViewModel
 * with the Copy helper.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PrintType;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class PrintTypeService : IPrintTypeService
{
    private readonly DbContextKernel _context;

    public PrintTypeService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task<List<PrintTypeViewModel>> List() => (await _context.PrintType.ToListAsync()).Select(x => x.Copy<PrintTypeViewModel>()).ToList();
}
