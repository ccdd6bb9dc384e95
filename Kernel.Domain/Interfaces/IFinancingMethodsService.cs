/*
 * Exposes only a parameterless List of financing method view models.
 */
using Kernel.Domain.DTO.Configuration.FinancingMethods;

namespace Kernel.Domain.Interfaces;

public interface IFinancingMethodsService
{
    Task<List<FinancingMethodsViewModel>> List();
}
