/*
 * Wraps the TypeSamples catalogue in the same inherited All, Add, Change and Remove calls, and
 * adds a search of type samples by name.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.TypeSamples;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Micro;

public class TypeSamplesService : CatalogueService<Kernel.Entities.Configuration.Micro.TypeSamples>, ITypeSamplesService
{
    public TypeSamplesService(DbContextKernel context) : base(context)
    {
    }

    public Task<List<TypeSamplesViewModel>> List() => All<TypeSamplesViewModel>();

    public async Task<TypeSamplesViewModel> Create(CreateViewModel model) => (await Add(model)).Copy<TypeSamplesViewModel>();

    public Task Update(UpdateViewModel model) => Change(model.id_mic_type_sample, model);

    public Task Delete(int id_mic_type_sample) => Remove(id_mic_type_sample);

    /// <summary>
    /// EF.Functions.Like becomes SQL LIKE with query wrapped in % wildcards, so any name containing
    /// the text matches; any % or _ inside query also acts as a wildcard, and a null query becomes
    /// "%%", which matches every non-null name.
    /// </summary>
    public Task<List<SearchTypeSample>> SearchTypeSample(string query) => All<SearchTypeSample>(x => EF.Functions.Like(x.name, $"%{query}%"));
}
