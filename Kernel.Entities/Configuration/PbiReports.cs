/*
 * Named report entry that holds the url it is reached at.
 */
namespace Kernel.Entities.Configuration;

public class PbiReports
{
    public int id_pbi_report { get; set; }
    public string name { get; set; }
    public string url { get; set; }
}
