/*
 * Lists company turns asynchronously. The interface has no write members.
 */
using Kernel.Domain.DTO.Configuration.CompanyTurn;

namespace Kernel.Domain.Interfaces;

public interface ICompanyTurnService
{
    Task<List<CompanyTurnViewModel>> List();
}
