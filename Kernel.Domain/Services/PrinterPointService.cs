/*
 * Printer points as a catalogue on CatalogueService, whose All, Add, Change and Remove do the
 * listing and writing. Create and Update first call UsernameFree: Create passes 0 so every
 * existing point counts, and Update passes the point's own id so it may keep its username.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PrinterPoints;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class PrinterPointService : CatalogueService<PrinterPoint>, IPrinterPointService
{
    public PrinterPointService(DbContextKernel context) : base(context)
    {
    }

    public Task<List<PrinterPointViewModel>> List() => All<PrinterPointViewModel>();

    public async Task<object> Create(CreateViewModel model)
    {
        await UsernameFree(model.username, 0);
        return (await Add(model)).Copy<PrinterPointViewModel>();
    }

    public async Task Update(UpdateViewModel model)
    {
        await UsernameFree(model.username, model.id_printer_point);
        await Change(model.id_printer_point, model);
    }

    public Task Delete(int id_printer_point) => Remove(id_printer_point);

    // Printer clients sign in by username, whatever its case.
    private async Task UsernameFree(string username, int id)
    {
        // Lowering both sides makes "Caja1" and "caja1" clash; the check runs before any write.
        if (await _context.PrinterPoint.AnyAsync(x => x.username.ToLower() == username.ToLower() && x.id_printer_point != id)) throw new KernelConflictException("The username is in use");
    }
}
