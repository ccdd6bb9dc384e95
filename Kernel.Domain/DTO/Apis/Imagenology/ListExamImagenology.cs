/*
 * Adds a nim string to the fields of the ImagenologyExam entity.
 */
namespace Kernel.Domain.DTO.Apis.Imagenology;

public class ListExamImagenology : Entities.Configuration.ImagenologyExam
{
    public string nim { get; set; }
}
