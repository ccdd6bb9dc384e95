using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.DTO.Configuration.CancellationReazonSample;

public class CreateViewModel
{
    public string name { get; set; }
}

public class UpdateCancellationReazonModel : CreateViewModel
{
    public int id_cancellation_reazon_sample { get; set; }
}

public class ListCancellationReazonSample : UpdateCancellationReazonModel { }

/// <summary>
/// A CSV file: a header row, then one reason a row, its name in the first column.
/// </summary>
public class FormMassive
{
    public IFormFile file { get; set; }
}
