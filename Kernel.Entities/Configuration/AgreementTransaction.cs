/*
 * Entity recording an amount booked against an agreement and one of its periods, optionally tied
 * to a work order and to its exam, profile or discount rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

public class AgreementTransaction
{
    [Key] public int id_agreement_transaction { get; set; }
    public int id_agreement { get; set; }
    /// <summary>
    /// A non-nullable int, while every work-order id below is nullable, so each transaction carries
    /// a period id.
    /// </summary>
    public int id_agreement_period { get; set; }
    public int? id_work_order { get; set; }
    public int? id_work_order_profiles { get; set; }
    public int? id_work_order_exam { get; set; }
    public int? id_work_order_discount { get; set; }
    /// <summary>
    /// Stored beside the optional work-order ids; this class does not tie its value to which of
    /// them are set.
    /// </summary>
    public bool is_period_transaction { get; set; }
    public decimal amount { get; set; }
    /// <summary>
    /// ForeignKey points this navigation at the nullable id_work_order_exam, so the exam row is
    /// optional.
    /// </summary>
    [ForeignKey("id_work_order_exam")] public WorkOrderExam WorkOrderExam { get; set; }
    /// <summary>
    /// Same pattern for the profile row, through id_work_order_profiles.
    /// </summary>
    [ForeignKey("id_work_order_profiles")] public WorkOrderProfile WorkOrderProfile { get; set; }
    public int? id_user { get; set; }
    public string concept { get; set; }
    public DateTime? created_at { get; set; }
}
