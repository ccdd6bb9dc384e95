using Kernel.Data;
using Kernel.Domain.DTO.Configuration.FinancingMethods;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class FinancingMethodsService(DbContextKernel context) : IFinancingMethodsService
{
    public async Task<List<FinancingMethodsViewModel>> List() => (await context.FinancingMethods.ToListAsync()).Select(x => x.Copy<FinancingMethodsViewModel>()).ToList();
}
