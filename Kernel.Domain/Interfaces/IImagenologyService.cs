/*
 * Imagenology work keyed by NIM: fetching, capturing and releasing each return an
 * ImagenologyViewModel.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Apis.Imagenology;
using Kernel.Domain.DTO.Configuration.Imagenology;

namespace Kernel.Domain.Interfaces;

public interface IImagenologyService
{
    Task<ImagenologyViewModel> GetDataFromNim(string nim);
    /// <summary>
    /// The user is passed as an int id.
    /// </summary>
    Task<ImagenologyViewModel> CaptureResultsFromNim(CaptureResultsFromNim model, int user);
    Task<ImagenologyViewModel> ReleaseExamFromNim(string nim, int user);
    Task<List<ListExamImagenology>> ListExamsImagenoly();
}
