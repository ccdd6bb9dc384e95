/*
 * Precoded text types. Here UpdateViewModel derives from the read type, so it carries both the id
 * and the name.
 */
namespace Kernel.Domain.DTO.Configuration.TypePrecodedTexts;

public class CreateViewModel
{
    public string name { get; set; }
}

public class TypePrecodedTextViewModel : CreateViewModel
{
    public int id_type_precoded_text { get; set; }
}

public class UpdateViewModel : TypePrecodedTextViewModel { }
