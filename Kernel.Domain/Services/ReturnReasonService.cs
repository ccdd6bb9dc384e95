/*
 * Keeps the return-reason catalogue on CatalogueService. Create, update and delete hand the model
 * or id straight to the base methods, and List narrows the result by four usage flags, where each
 * true flag requires that flag on the reason.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ReturnReasons;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class ReturnReasonService : CatalogueService<ReturnReason>, IReturnReasonService
{
    public ReturnReasonService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(CreateViewModel model) => Add(model);

    /// <summary>
    /// The base Change is keyed by id_return_reason.
    /// </summary>
    public Task Update(UpdateViewModel model) => Change(model.id_return_reason, model);

    // A flag left false does not filter.
    public Task<List<ReturnReasonViewModel>> List(bool is_sample, bool is_work_order, bool is_tracking, bool is_send) => All<ReturnReasonViewModel>(x => (!is_sample || x.is_sample) && (!is_work_order || x.is_work_order) && (!is_tracking || x.is_tracking) && (!is_send || x.is_send));

    public Task Delete(int id_return_reason) => Remove(id_return_reason);
}
