/*
 * Exposes only a parameterless list of rate types.
 */
using Kernel.Domain.DTO.Configuration.TypeRates;

namespace Kernel.Domain.Interfaces;

public interface ITypeRateService
{
    Task<List<TypeRateViewModel>> List();
}
