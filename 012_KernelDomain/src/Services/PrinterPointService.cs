using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PrinterPoints;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class PrinterPointService(DbContextKernel context) : IPrinterPointService
{
    public async Task<List<PrinterPointViewModel>> List() => (await context.PrinterPoint.ToListAsync()).Select(x => x.Copy<PrinterPointViewModel>()).ToList();

    public async Task<object> Create(CreateViewModel model)
    {
        await UsernameFree(model.username, 0);
        var point = model.Copy(new PrinterPoint());
        context.PrinterPoint.Add(point);
        await context.SaveChangesAsync();
        return point.Copy<PrinterPointViewModel>();
    }

    public async Task Update(UpdateViewModel model)
    {
        await UsernameFree(model.username, model.id_printer_point);
        model.Copy(await Find(model.id_printer_point));
        await context.SaveChangesAsync();
    }

    public async Task Delete(int id_printer_point)
    {
        (await Find(id_printer_point)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    // Printer clients sign in by username, whatever its case.
    private async Task UsernameFree(string username, int id)
    {
        if (await context.PrinterPoint.AnyAsync(x => x.username.ToLower() == username.ToLower() && x.id_printer_point != id)) throw new KernelConflictException("The username is in use");
    }

    private async Task<PrinterPoint> Find(int id) => await context.PrinterPoint.FirstOrDefaultAsync(x => x.id_printer_point == id) ?? throw new KernelNotFoundException("Printer point not found");
}
