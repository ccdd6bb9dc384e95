/*
 * Printer points: Create returns an untyped object, while Update and Delete return nothing.
 */
using Kernel.Domain.DTO.Configuration.PrinterPoints;

namespace Kernel.Domain.Interfaces;

public interface IPrinterPointService
{
    Task<List<PrinterPointViewModel>> List();
    Task<object> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_printer_point);
}
