namespace Kernel.Entities.Configuration.Micro;

public class CatNom
{
    public int id_mic_nom { get; set; }
}
