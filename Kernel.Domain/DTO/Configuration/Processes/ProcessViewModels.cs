/*
 * Process shapes: a process with a Required name and a reception flag, the process ids of a
 * section or exam, and a user row.
 */
using System.ComponentModel.DataAnnotations;

namespace Kernel.Domain.DTO.Configuration.Processes;

public class ProcessModel
{
    public int id_process { get; set; }
    [Required] public string name { get; set; }
    public bool enable_reception { get; set; }
}

/// <summary>
/// The processes of a section, or of an exam.
/// </summary>
public class SectionProcessModel
{
    public int id_section { get; set; }
    public int id_exam { get; set; }
    /// <summary>
    /// processes starts empty, so a request that leaves it out gets an empty list, not null.
    /// </summary>
    public List<int> processes { get; set; } = new();
}

public class UserSectionViewModel
{
    public int id_user { get; set; }
    public string username { get; set; }
    public string name { get; set; }
}
