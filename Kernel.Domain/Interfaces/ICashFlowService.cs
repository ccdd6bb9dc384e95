/*
 * Records cash flows singly or globally for a user, each returning an int. Tickets and cash
 * closings are rendered as strings.
 */
using Kernel.Domain.DTO.Configuration.CashFlow;

namespace Kernel.Domain.Interfaces
{
    public interface ICashFlowService
    {
        Task<int> Create(CreateViewModel model, int id_user);
        Task<int> CreateGlobal(CreateViewModelGlobal model, int id_user);
        Task<string> PrintTicket(int id_cash_flow);
        Task<string> PrintCashClosing(PrintCashClosingViewModel model);
    }
}
