/*
 * Catalogue of precoded text types that relies on the shared catalogue operations, with update and
 * delete addressed by id_type_precoded_text.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.TypePrecodedTexts;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class TypePrecodedTextService : CatalogueService<TypePrecodedText>, ITypePrecodedTextService
{
    public TypePrecodedTextService(DbContextKernel context) : base(context)
    {
    }

    /// <summary>
    /// The row Add returns is copied into the view model, so the caller gets back the stored row.
    /// </summary>
    public async Task<TypePrecodedTextViewModel> Create(CreateViewModel model) => (await Add(model)).Copy<TypePrecodedTextViewModel>();

    public Task Update(UpdateViewModel model) => Change(model.id_type_precoded_text, model);

    public Task<List<TypePrecodedTextViewModel>> List() => All<TypePrecodedTextViewModel>();

    public Task Delete(int id_type_precoded_text) => Remove(id_type_precoded_text);
}
