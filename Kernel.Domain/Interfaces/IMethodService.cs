/*
 * Methods: Create and List both use MethodViewModel.
 */
using Kernel.Domain.DTO.Configuration.Methods;

namespace Kernel.Domain.Interfaces;

public interface IMethodService
{
    Task<List<MethodViewModel>> List();
    Task Create(MethodViewModel model);
}
