/*
 * Catalogue of SampleMic rows through the CatalogueService base, with a name search. Create
 * returns the added row mapped to SampleMicViewModel so the caller gets it back.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.SampleMic;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Micro;

public class SampleMicService : CatalogueService<Kernel.Entities.Configuration.Micro.SampleMic>, ISampleMicService
{
    public SampleMicService(DbContextKernel context) : base(context)
    {
    }

    public async Task<SampleMicViewModel> Create(CreateViewModel model) => (await Add(model)).Copy<SampleMicViewModel>();

    public Task Update(UpdateMicViewModel model) => Change(model.id_mic_sample, model);

    public Task Delete(int id_mic_sample) => Remove(id_mic_sample);

    public Task<List<SampleMicViewModel>> List() => All<SampleMicViewModel>();

    /// <summary>
    /// The name is matched with SQL LIKE between % wildcards, so "gua" finds any name containing
    /// it; a % or _ typed in the query also acts as a wildcard.
    /// </summary>
    public Task<List<SearchSampleMic>> SearchSampleMic(string query) => All<SearchSampleMic>(x => EF.Functions.Like(x.name, $"%{query}%"));
}
