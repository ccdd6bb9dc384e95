/*
 * Site record with name, address and deleted_at; Sampling refers to it.
 */
namespace Kernel.Entities.Configuration.Micro;

public class Sites
{
    public int id_mic_site { get; set; }
    public string name { get; set; }
    public string address { get; set; }
    public DateTime? deleted_at { get; set; }
}
