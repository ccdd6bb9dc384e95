/*
 * Lists print types through a single parameterless List call.
 */
using Kernel.Domain.DTO.Configuration.PrintType;

namespace Kernel.Domain.Interfaces;

public interface IPrintTypeService
{
    Task<List<PrintTypeViewModel>> List();
}
