using Kernel.Data;
using Kernel.Domain.DTO.Configuration.CompanyTurn;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class CompanyTurnService(DbContextKernel context) : ICompanyTurnService
{
    public async Task<List<CompanyTurnViewModel>> List() => (await context.CompanyTurn.ToListAsync()).Select(x => x.Copy<CompanyTurnViewModel>()).ToList();
}
