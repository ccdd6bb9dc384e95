/*
 * Work-order ticket and stickers, with an optional exam id list and reprint flag.
 */
namespace Kernel.Domain.Interfaces
{
    public interface IPrintTicketService
    {
        Task<string> makeTicket(int id_work_order);
        Task<string> printStickers(int id_work_order, List<int> ids_work_order_exam = null, bool reprint = false);
    }
}
