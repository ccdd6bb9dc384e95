/*
 * Declares only its id_company_status_change property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class CompanyStatusChange
{
    public int id_company_status_change { get; set; }
}
