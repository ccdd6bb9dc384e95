/*
 * Adds social gender entries and lists them as id and name pairs projected in the database.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.SocialGender;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class SocialGenderService : ISocialGenderService
{
    private readonly DbContextKernel _context;

    public SocialGenderService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task Create(SocialGenderView model)
    {
        // Only the name is stored, and nothing here refuses a name that already exists.
        _context.SocialGender.Add(new SocialGender { name = model.name });
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// There is no ordering, so rows come back in whatever order the database returns.
    /// </summary>
    public Task<List<SocialGenderList>> List() => _context.SocialGender.Select(x => new SocialGenderList { id_social_gender = x.id_social_gender, name = x.name }).ToListAsync();
}
