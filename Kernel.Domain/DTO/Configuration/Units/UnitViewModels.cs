/*
 * Unit shapes: the create model holds only a name, and the view and update models add the unit's
 * id.
 */
namespace Kernel.Domain.DTO.Configuration.Units;

public class CreateViewModel
{
    public string name { get; set; }
}

public class UnitViewModel : CreateViewModel
{
    public int id_unit { get; set; }
}

public class UpdateViewModel : UnitViewModel { }
