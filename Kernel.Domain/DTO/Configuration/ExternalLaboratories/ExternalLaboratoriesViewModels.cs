/*
 * Models external laboratories by inheritance from create to update to view, and lists the exams a
 * laboratory does.
 */
namespace Kernel.Domain.DTO.Configuration.ExternalLaboratories;

public class CreateViewModel
{
    public string name { get; set; }
    public string email { get; set; }
    public string phone { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_external_laboratory { get; set; }
}

public class ExternalLaboratoriesViewModel : UpdateViewModel
{
}

/// <summary>An exam the laboratory does, at its latest price.</summary>
public class ListExamsModel
{
    public int id_external_laboratory_test { get; set; }
    public int id_exam { get; set; }
    public string code { get; set; }
    /// <summary>
    /// Nullable, so a row can carry no price at all.
    /// </summary>
    public decimal? price { get; set; }
}
