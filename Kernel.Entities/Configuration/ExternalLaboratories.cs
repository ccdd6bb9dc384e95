/*
 * External laboratory record with name, email, phone and deleted_at; Exam and
 * ExternalLaboratoryTests refer to it.
 */
namespace Kernel.Entities.Configuration;

public class ExternalLaboratories
{
    public int id_external_laboratory { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public string phone { get; set; }
    public DateTime? deleted_at { get; set; }
}
