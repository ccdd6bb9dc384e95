/*
 * Areas within a site, tied to it by id_mic_site; the update and read types add id_mic_site_area.
 */
namespace Kernel.Domain.DTO.Configuration.SitesAreas;

public class CreateViewModel
{
    public int id_mic_site { get; set; }
    public string name { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_mic_site_area { get; set; }
}

public class SitesAreasViewModel : UpdateViewModel { }
