/*
 * Lists every blood type as id and name, with no filter or order, projecting in the query so only
 * those two columns are read.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.BloodType;
using Kernel.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class BloodTypeService : IBloodTypeService
{
    private readonly DbContextKernel _context;

    public BloodTypeService(DbContextKernel context)
    {
        _context = context;
    }

    public Task<List<ListBloodTypeViewModel>> List() => _context.BloodType.Select(x => new ListBloodTypeViewModel { id_blood_type = x.id_blood_type, name = x.name }).ToListAsync();
}
