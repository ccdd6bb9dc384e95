/*
 * Lets callers create, update, delete, list and look up external laboratories by passing each
 * request to the inherited catalogue helpers (Free, Add, Change, Remove, All, Find). It also
 * builds a query of one laboratory's tests. Each test carries the price from its price row with
 * the highest id, or null when it has no price row. Tests is static and takes its context as a
 * parameter, so ExternalLaboratoryTestsService reuses it with its own context.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ExternalLaboratories;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class ExternalLaboratoriesService : SyncedCatalogueService<Kernel.Entities.Configuration.ExternalLaboratories>, IExternalLaboratoriesService
{
    public ExternalLaboratoriesService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        // The predicate matches every laboratory with the same name. Free is awaited before Add,
        // so it finishes before the new record is written.
        await Free(x => x.name == model.name);
        await Add(model);
    }

    public async Task Update(UpdateViewModel model)
    {
        // The predicate leaves out the record's own id, so only other laboratories with this name
        // match. Without that condition, the laboratory being renamed would match itself.
        await Free(x => x.name == model.name && x.id_external_laboratory != model.id_external_laboratory);
        await Change(model.id_external_laboratory, model);
    }

    public Task Delete(int id_external_laboratory) => Remove(id_external_laboratory);

    public Task<List<ExternalLaboratoriesViewModel>> List() => All<ExternalLaboratoriesViewModel>();

    public async Task<ExternalLaboratoriesViewModel> GetInformationLaboratory(int id_external_laboratory) => (await Find(id_external_laboratory)).Copy<ExternalLaboratoriesViewModel>();

    public async Task<List<ListExamsModel>> GetTestExternalLaboratory(int id_external_laboratory)
    {
        // The entity returned by Find is thrown away. The call is only awaited so that it finishes
        // before the test query runs.
        await Find(id_external_laboratory);
        return await Tests(_context, id_external_laboratory).ToListAsync();
    }

    /// <summary>The laboratory's tests, each at its latest price.</summary>
    public static IQueryable<ListExamsModel> Tests(DbContextKernel context, int id_external_laboratory) => context.ExternalLaboratoryTests
        .Where(x => x.id_external_laboratory == id_external_laboratory).Select(x => new ListExamsModel
        {
            id_external_laboratory_test = x.id_external_laboratory_test, id_exam = x.id_exam, code = x.code,
            price = context.ExternalLaboratoryTestPrices.Where(p => p.id_external_laboratory_test == x.id_external_laboratory_test)
                .OrderByDescending(p => p.id_external_laboratory_test_price).Select(p => (decimal?)p.price).FirstOrDefault()
        });
}
