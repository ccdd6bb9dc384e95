namespace Kernel.Domain.DTO.Configuration.ExternalLaboratoryTests;

/// <summary>A new price is kept beside the earlier ones; receptions are the ids of the branches that receive the test.</summary>
public class UpdateExternalLaboratoryTests
{
    public int id_external_laboratory_test { get; set; }
    public string code { get; set; }
    public decimal? price { get; set; }
    public List<int> receptions { get; set; }
}

public class CreateViewModel : UpdateExternalLaboratoryTests
{
    public int id_external_laboratory { get; set; }
    public int id_exam { get; set; }
}

public class ListExternalLaboratoryTest : ExternalLaboratories.ListExamsModel
{
    public List<TestReception> receptions { get; set; }
}

public class TestReception
{
    public int id_external_laboratory_test_reception { get; set; }
    public int id_branch { get; set; }
    public string branch { get; set; }
}
