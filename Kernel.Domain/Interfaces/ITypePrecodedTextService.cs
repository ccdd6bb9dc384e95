/*
 * Precoded text types: Create returns the new view model, while Update and Delete return nothing.
 */
using Kernel.Domain.DTO.Configuration.TypePrecodedTexts;

namespace Kernel.Domain.Interfaces;

public interface ITypePrecodedTextService
{
    Task<TypePrecodedTextViewModel> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<TypePrecodedTextViewModel>> List();
    Task Delete(int id_type_precoded_text);
}
