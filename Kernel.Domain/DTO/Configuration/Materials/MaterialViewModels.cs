/*
 * Holds a material: the create model has only name, and the view adds id_material.
 */
namespace Kernel.Domain.DTO.Configuration.Materials;

public class CreateMaterialViewModel
{
    public string name { get; set; }
}

public class MaterialViewModel : CreateMaterialViewModel
{
    public int id_material { get; set; }
}
