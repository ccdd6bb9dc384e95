/*
 * Manages pay methods through the inherited CatalogueService calls. List can limit the result to
 * methods shown on work orders, on invoices or, with both flags true, only those shown in both
 * places.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PayMethod;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class PayMethodService : CatalogueService<PayMethod>, IPayMethodService
{
    public PayMethodService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(CreateViewModel model) => Add(model);

    public Task Update(UpdateViewModel model) => Change(model.id_pay_method, model);

    // A flag left false does not filter.
    public Task<List<PayMethodViewModel>> List(bool visibility_work_order, bool visibility_invoice) => All<PayMethodViewModel>(x => (!visibility_work_order || x.visibility_work_order) && (!visibility_invoice || x.visibility_invoice));

    public Task Delete(int id_pay_method) => Remove(id_pay_method);
}
