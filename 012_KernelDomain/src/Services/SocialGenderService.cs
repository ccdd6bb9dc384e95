using Kernel.Data;
using Kernel.Domain.DTO.Configuration.SocialGender;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class SocialGenderService(DbContextKernel context) : ISocialGenderService
{
    public async Task Create(SocialGenderView model)
    {
        context.SocialGender.Add(new SocialGender { name = model.name });
        await context.SaveChangesAsync();
    }

    public Task<List<SocialGenderList>> List() => context.SocialGender.Select(x => new SocialGenderList { id_social_gender = x.id_social_gender, name = x.name }).ToListAsync();
}
