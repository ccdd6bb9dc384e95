/*
 * Lists additional records for the given id_additional, asynchronously.
 */
using Kernel.Domain.DTO.Configuration.Additional;

namespace Kernel.Domain.Interfaces;

public interface IAdditionalService
{
    Task<List<AdditionalViewModel>> List(int id_additional);
}
