/*
 * Lists blood types asynchronously. The interface has no write members.
 */
using Kernel.Domain.DTO.Configuration.BloodType;

namespace Kernel.Domain.Interfaces;

public interface IBloodTypeService
{
    Task<List<ListBloodTypeViewModel>> List();
}
