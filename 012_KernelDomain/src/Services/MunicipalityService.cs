using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Municipality;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class MunicipalityService(DbContextKernel context) : IMunicipalityService
{
    public async Task<List<MunicipalityViewModel>> List(int id_state) => (await context.Municipality.Where(x => x.id_state == id_state).ToListAsync()).Select(x => x.Copy<MunicipalityViewModel>()).ToList();
}
