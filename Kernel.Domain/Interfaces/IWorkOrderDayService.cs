/*
 * Declares a synchronous call that yields an int work order number for a branch and a date.
 */
namespace Kernel.Domain.Interfaces;

public interface IWorkOrderDayService
{
    int MakeNumberWorkOrder(int id_branch, DateTime date);
}
