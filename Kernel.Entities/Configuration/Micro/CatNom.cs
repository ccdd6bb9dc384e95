/*
 * Catalog entry with a code, a name and deleted_at.
 */
namespace Kernel.Entities.Configuration.Micro;

public class CatNom
{
    public int id_mic_nom { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}
