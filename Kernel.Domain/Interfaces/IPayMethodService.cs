/*
 * Payment methods: List filters by two visibility flags, one for work orders and one for invoices.
 */
using Kernel.Domain.DTO.Configuration.PayMethod;

namespace Kernel.Domain.Interfaces;

public interface IPayMethodService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<PayMethodViewModel>> List(bool visibility_work_order, bool visibility_invoice);
    Task Delete(int id_pay_method);
}
