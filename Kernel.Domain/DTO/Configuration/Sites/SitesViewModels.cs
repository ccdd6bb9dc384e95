/*
 * Site shapes: name and address, with id_mic_site added for updates and reused for reads.
 */
namespace Kernel.Domain.DTO.Configuration.Sites;

public class CreateViewModel
{
    public string name { get; set; }
    public string address { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_mic_site { get; set; }
}

public class SitesViewModel : UpdateViewModel { }
