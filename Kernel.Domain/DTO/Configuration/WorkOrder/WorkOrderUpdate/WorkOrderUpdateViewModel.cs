/*
 * Shapes for editing a work order. The update request carries the order id, an optional company
 * and agreement, the commercial line, observations, tests and the acting user. The loaded model
 * adds nim, patient and total. A separate pair sets an order's status id.
 */
using Kernel.Domain.DTO.Configuration.WorkOrder;

namespace Kernel.Domain.DTO.Configuration.WorkOrder.WorkOrderUpdate;

public class WorkOrderUpdateViewModel
{
    public int id_work_order { get; set; }
    public int? id_company { get; set; }
    public int? id_agreement { get; set; }
    public int id_commercial_line { get; set; }
    public string observations { get; set; }
    public List<ExamProfileViewModel> tests { get; set; } = new();
    public int id_user { get; set; }
}

/// <summary>An order loaded for editing: its tests priced for the commercial line asked.</summary>
public class WorkOrderUpdateModel : WorkOrderUpdateViewModel
{
    public string nim { get; set; }
    public int id_patient { get; set; }
    public decimal total { get; set; }
}

public class WorkOrderUpdateStatus
{
    public int id_work_order { get; set; }
    public int id_estatus_order { get; set; }
}
