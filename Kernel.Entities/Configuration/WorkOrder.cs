/*
 * Work order for one patient at one branch and commercial line, identified by nim. It holds an
 * optional company, agreement, priority and invoice, the user and status, a decimal subtotal,
 * discount and total, text notes and patient files, and a deletion time. Exams, profiles, payments
 * and logs refer to it by id_work_order.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrder
{
    public int id_work_order { get; set; }
    public int id_patient { get; set; }
    public string nim { get; set; }
    public int id_branch { get; set; }
    public int? id_company { get; set; }
    public string password { get; set; }
    public int? id_agreement { get; set; }
    public DateTime created_at { get; set; }
    public int id_commercial_line { get; set; }
    public int? id_work_order_priority { get; set; }
    public int id_user { get; set; }
    public int id_estatus_order { get; set; }
    public decimal subtotal { get; set; }
    public decimal discount { get; set; }
    public decimal total { get; set; }
    public bool is_micro { get; set; }
    public string observations { get; set; }
    public string comments { get; set; }
    public string files_patient { get; set; }
    public int? id_invoice { get; set; }
    public DateTime? deleted_at { get; set; }
}
