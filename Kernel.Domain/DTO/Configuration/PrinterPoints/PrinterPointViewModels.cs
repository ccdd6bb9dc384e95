/*
 * Printer point shapes. Only username is marked Required, so model validation rejects a request
 * without it, while name may be left out.
 */
using System.ComponentModel.DataAnnotations;

namespace Kernel.Domain.DTO.Configuration.PrinterPoints;

public class CreateViewModel
{
    public string name { get; set; }
    [Required] public string username { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_printer_point { get; set; }
}

public class PrinterPointViewModel : UpdateViewModel { }
