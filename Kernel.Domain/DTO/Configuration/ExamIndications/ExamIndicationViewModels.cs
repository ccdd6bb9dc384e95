/*
 * Models exam indications; name is [Required], so model validation rejects a request without it,
 * and the three subclasses add nothing to the update fields.
 */
using System.ComponentModel.DataAnnotations;

namespace Kernel.Domain.DTO.Configuration.ExamIndications;

public class CreateViewModel
{
    [Required] public string name { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_exam_indication { get; set; }
}

public class ExamIndicationViewModel : UpdateViewModel
{
}

public class SearchIndicationsViewModel : UpdateViewModel
{
}

public class FindById : UpdateViewModel
{
}
