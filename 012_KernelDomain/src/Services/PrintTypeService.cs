using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PrintType;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class PrintTypeService(DbContextKernel context) : IPrintTypeService
{
    public async Task<List<PrintTypeViewModel>> List() => (await context.PrintType.ToListAsync()).Select(x => x.Copy<PrintTypeViewModel>()).ToList();
}
