/*
 * Both Create and List return one ProfitPercentageViewModel, not a list.
 */
using Kernel.Domain.DTO.Configuration.ProfitPercentage;

namespace Kernel.Domain.Interfaces;

public interface IProfitPercentageService
{
    Task<ProfitPercentageViewModel> Create(CreateViewModel model);
    Task<ProfitPercentageViewModel> List();
}
