/*
 * Lists and creates Methods rows directly on the context, without a catalogue base class. Create
 * refuses a name already stored and keeps only the name from the model.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Methods;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class MethodService : IMethodService
{
    private readonly DbContextKernel _context;

    public MethodService(DbContextKernel context)
    {
        _context = context;
    }

    /// <summary>
    /// All rows are loaded first, then mapped in memory with Copy.
    /// </summary>
    public async Task<List<MethodViewModel>> List() => (await _context.Methods.ToListAsync()).Select(x => x.Copy<MethodViewModel>()).ToList();

    public async Task Create(MethodViewModel model)
    {
        // The comparison runs in the database, so its collation decides whether case matters.
        if (await _context.Methods.AnyAsync(x => x.name == model.name)) throw new KernelConflictException("The method already exists");
        _context.Methods.Add(new Method { name = model.name });
        await _context.SaveChangesAsync();
    }
}
