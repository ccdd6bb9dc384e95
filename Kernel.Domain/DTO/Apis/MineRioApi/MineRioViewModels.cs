/*
 * Three flat shapes. The first holds a patient's id, name, birthday and email. The second holds a
 * work order with its nim, password, creation time and exam strings. The third holds a nim and
 * password pair with a type and an is_printed flag.
 */
namespace Kernel.Domain.DTO.Apis.MineRioApi;

public class ListPatientTemp
{
    public int id_patient { get; set; }
    public string name { get; set; }
    public DateTime birthday { get; set; }
    public string email { get; set; }
}

public class ListFilterWorkOrderPatient
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public string password { get; set; }
    public DateTime created_at { get; set; }
    public List<string> exams { get; set; }
}

public class NimPasswordView
{
    public string nim { get; set; }
    public string password { get; set; }
    public int type { get; set; }
    public bool is_printed { get; set; }
}
