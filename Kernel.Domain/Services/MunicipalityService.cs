/*
 * Lists the municipalities of one state: the rows are loaded first and then copied one by one into
 * MunicipalityViewModel in memory, so an unknown id_state just gives an empty list.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Municipality;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class MunicipalityService : IMunicipalityService
{
    private readonly DbContextKernel _context;

    public MunicipalityService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task<List<MunicipalityViewModel>> List(int id_state) => (await _context.Municipality.Where(x => x.id_state == id_state).ToListAsync()).Select(x => x.Copy<MunicipalityViewModel>()).ToList();
}
