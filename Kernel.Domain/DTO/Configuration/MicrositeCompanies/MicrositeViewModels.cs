/*
 * Per-company summaries. MicrositeViewModel carries counts of work orders, patients and agreements
 * beside the name and logo. MicrositeDetailPatient is one work order row with its patient.
 */
namespace Kernel.Domain.DTO.Configuration.MicrositeCompanies;

public class MicrositeViewModel
{
    public int id_company { get; set; }
    public string name { get; set; }
    public string logo { get; set; }
    public int work_orders { get; set; }
    public int patients { get; set; }
    public int agreements { get; set; }
}

public class MicrositeDetailPatient
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public DateTime created_at { get; set; }
    public int id_patient { get; set; }
    public string patient { get; set; }
}
