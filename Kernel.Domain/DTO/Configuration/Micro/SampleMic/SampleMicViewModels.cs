/*
 * Shapes for the sample catalogue: each type carries a name, and from UpdateMicViewModel on an
 * id_mic_sample as well.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.SampleMic;

public class CreateViewModel
{
    public string name { get; set; }
}

public class UpdateMicViewModel : CreateViewModel
{
    public int id_mic_sample { get; set; }
}

public class SampleMicViewModel : UpdateMicViewModel { }

public class SearchSampleMic : UpdateMicViewModel { }
