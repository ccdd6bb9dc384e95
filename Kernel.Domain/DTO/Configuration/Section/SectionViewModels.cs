/*
 * Section shapes: name, abbreviation and an imagenology flag, with id_section added for updates.
 * SectionViewModel adds nothing.
 */
namespace Kernel.Domain.DTO.Configuration.Section;

public class CreateViewModel
{
    public string name { get; set; }
    public string abbreviation { get; set; }
    public bool is_imagenology { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_section { get; set; }
}

public class SectionViewModel : UpdateViewModel
{
}
