/*
 * Declares one asynchronous read that lists the UseCfdi catalogue entries.
 */
using Kernel.Domain.DTO.Configuration.UseCfdi;

namespace Kernel.Domain.Interfaces;

public interface IUseCfdiService
{
    Task<List<UseCfdiViewModel>> List();
}
