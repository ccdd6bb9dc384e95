/*
 * Sample type shapes: a name, with id_mic_type_sample added for updates and reused by the view and
 * search types.
 */
namespace Kernel.Domain.DTO.Configuration.TypeSamples;

public class CreateViewModel
{
    public string name { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_mic_type_sample { get; set; }
}

public class TypeSamplesViewModel : UpdateViewModel { }

public class SearchTypeSample : UpdateViewModel { }
