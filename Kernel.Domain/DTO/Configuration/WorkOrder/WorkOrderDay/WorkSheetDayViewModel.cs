namespace Kernel.Domain.DTO.Configuration.WorkOrder.WorkOrderDay;

/// <summary>A day (date) of a branch (0: all), limited to some sections when any are given.</summary>
public class WorkSheetDayViewModel
{
    public string date { get; set; }
    public int id_branch { get; set; }
    public List<ListSectionsWorkSheetDay> sections { get; set; } = new();
}

public class ListSectionsWorkSheetDay
{
    public int id_section { get; set; }
}
