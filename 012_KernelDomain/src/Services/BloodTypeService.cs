using Kernel.Data;
using Kernel.Domain.DTO.Configuration.BloodType;
using Kernel.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class BloodTypeService(DbContextKernel context) : IBloodTypeService
{
    public Task<List<ListBloodTypeViewModel>> List() => context.BloodType.Select(x => new ListBloodTypeViewModel { id_blood_type = x.id_blood_type, name = x.name }).ToListAsync();
}
