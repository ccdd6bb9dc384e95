/*
 * A sampling with its items, and the sampling and items tied to one exam. SamplingView starts with
 * an empty items list, while SamplingExamViewModel's list stays null unless set.
 */
namespace Kernel.Domain.DTO.Configuration.Samplings;

public class SamplingItemView
{
    public int id_sampling_items { get; set; }
    public string name { get; set; }
}

public class SamplingView
{
    public int id_sampling { get; set; }
    public string name { get; set; }
    public List<SamplingItemView> items { get; set; } = new();
}

public class SamplingExamViewModel
{
    public int id_exam { get; set; }
    public int id_sampling { get; set; }
    public string name { get; set; }
    public List<SamplingItemView> items { get; set; }
}
