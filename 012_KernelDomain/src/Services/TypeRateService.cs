using Kernel.Data;
using Kernel.Domain.DTO.Configuration.TypeRates;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class TypeRateService(DbContextKernel context) : ITypeRateService
{
    public async Task<List<TypeRateViewModel>> List() => (await context.TypeRates.ToListAsync()).Select(x => x.Copy<TypeRateViewModel>()).ToList();
}
