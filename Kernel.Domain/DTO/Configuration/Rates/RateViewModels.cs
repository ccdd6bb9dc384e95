/*
 * Rate shapes. A rate has a type and a Required name and may be marked default. Reads add the
 * type's name, and FindRateViewModel adds a count of prices.
 */
using System.ComponentModel.DataAnnotations;

namespace Kernel.Domain.DTO.Configuration.Rates;

public class CreateViewModel
{
    public int id_type_rate { get; set; }
    [Required] public string name { get; set; }
    public bool is_default { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_rate { get; set; }
}

public class RateViewModel : UpdateViewModel
{
    public string type_rate { get; set; }
}

public class FindRateViewModel : RateViewModel
{
    public int prices { get; set; }
}
