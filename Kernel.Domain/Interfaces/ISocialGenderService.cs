/*
 * Creates a social gender entry and lists them all.
 */
using Kernel.Domain.DTO.Configuration.SocialGender;

namespace Kernel.Domain.Interfaces;

public interface ISocialGenderService
{
    Task Create(SocialGenderView model);
    Task<List<SocialGenderList>> List();
}
