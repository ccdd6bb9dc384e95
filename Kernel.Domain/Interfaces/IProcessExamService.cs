/*
 * Processes work orders: listing NIMs by request model or NIM range, listing a work order's
 * profiles and exams, removing validations, and authorizing orders. Every change takes the user
 * id.
 */
using Kernel.Domain.DTO.Configuration.ProcessExam;

namespace Kernel.Domain.Interfaces
{
    public interface IProcessExamService
    {
        Task<List<ResultWorkOrders>> ListNims(GetListNim model);
        Task<List<ResultWorkOrders>> ListNimsFromRangeNim(DataFromRangeNim2 model);
        Task<List<ListProfilesAndExams>> ListProfileAndExams(int id_work_order);
        Task RemoveValidation(List<ListRemoveValidation> model, int id_work_order, int userId);
        Task RemoveValidationFromExamOrProfile(int id_work_order_exam, int userId);
        Task Authorized(List<int> work_orders, int userId);
    }
}
