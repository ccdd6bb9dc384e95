/*
 * Precoded text shapes: each text belongs to a type and carries an order. ChangeOrderPrecodedText
 * pairs a text with an order value, and CreateOrUpdateAvailable pairs one analyte with a list of
 * text ids.
 */
namespace Kernel.Domain.DTO.Configuration.PrecodedTexts;

public class CreateViewModel
{
    public int id_type_precoded_text { get; set; }
    public string text { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_precoded_text { get; set; }
}

public class PrecodedTextViewModel : UpdateViewModel
{
    public int order { get; set; }
}

public class ChangeOrderPrecodedText
{
    public int id_precoded_text { get; set; }
    public string text { get; set; }
    public int order { get; set; }
}

public class CreateOrUpdateAvailable
{
    public int id_analyte { get; set; }
    public List<int> ids_precoded_text { get; set; }
}
