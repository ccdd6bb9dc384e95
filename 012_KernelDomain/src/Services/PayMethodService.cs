using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PayMethod;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class PayMethodService(DbContextKernel context) : IPayMethodService
{
    public async Task Create(CreateViewModel model)
    {
        context.PayMethod.Add(model.Copy(new PayMethod()));
        await context.SaveChangesAsync();
    }

    public async Task Update(UpdateViewModel model)
    {
        model.Copy(await Find(model.id_pay_method));
        await context.SaveChangesAsync();
    }

    // A flag left false does not filter.
    public async Task<List<PayMethodViewModel>> List(bool visibility_work_order, bool visibility_invoice) => (await context.PayMethod
        .Where(x => (!visibility_work_order || x.visibility_work_order) && (!visibility_invoice || x.visibility_invoice))
        .ToListAsync()).Select(x => x.Copy<PayMethodViewModel>()).ToList();

    public async Task Delete(int id_pay_method)
    {
        (await Find(id_pay_method)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<PayMethod> Find(int id) => await context.PayMethod.FirstOrDefaultAsync(x => x.id_pay_method == id) ?? throw new KernelNotFoundException("PayMethod not found");
}
