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
}
