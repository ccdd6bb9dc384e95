/*
 * Models a code and name pair by inheritance: create, update with id_mic_nom, and a list row
 * adding nothing.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.CatNom;

public class CreateViewModel
{
    public string code { get; set; }
    public string name { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_mic_nom { get; set; }
}

public class ListModel : UpdateViewModel { }
