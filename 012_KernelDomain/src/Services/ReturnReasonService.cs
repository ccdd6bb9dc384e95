using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ReturnReasons;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class ReturnReasonService(DbContextKernel context) : IReturnReasonService
{
    public async Task Create(CreateViewModel model)
    {
        context.ReturnReason.Add(model.Copy(new ReturnReason()));
        await context.SaveChangesAsync();
    }

    public async Task Update(UpdateViewModel model)
    {
        model.Copy(await Find(model.id_return_reason));
        await context.SaveChangesAsync();
    }

    // A flag left false does not filter.
    public async Task<List<ReturnReasonViewModel>> List(bool is_sample, bool is_work_order, bool is_tracking, bool is_send) => (await context.ReturnReason
        .Where(x => (!is_sample || x.is_sample) && (!is_work_order || x.is_work_order) && (!is_tracking || x.is_tracking) && (!is_send || x.is_send))
        .ToListAsync()).Select(x => x.Copy<ReturnReasonViewModel>()).ToList();

    public async Task Delete(int id_return_reason)
    {
        (await Find(id_return_reason)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<ReturnReason> Find(int id) => await context.ReturnReason.FirstOrDefaultAsync(x => x.id_return_reason == id) ?? throw new KernelNotFoundException("ReturnReason not found");
}
