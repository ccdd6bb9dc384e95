using Kernel.Data;
using Kernel.Domain.DTO.Configuration.UseCfdi;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class UseCfdiService(DbContextKernel context) : IUseCfdiService
{
    public async Task<List<UseCfdiViewModel>> List() => (await context.UseCfdi.ToListAsync()).Select(x => x.Copy<UseCfdiViewModel>()).ToList();
}
