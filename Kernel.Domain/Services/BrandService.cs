/*
 * Maintains brands from the local screens, kept apart by name and keyed by id_brand, and from API
 * calls keyed by id_dalvetix_brand. API updates and deletes find the brand by that external id. An
 * API delete passes false to SetActive rather than stamping deleted_at through Remove.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Apis.BrandApi;
using Kernel.Domain.DTO.Configuration.Brands;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class BrandService : SyncedCatalogueService<Brand>, IBrandService
{
    public BrandService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(BrandView model)
    {
        await Free(x => x.name == model.name);
        await Add(model);
    }

    public async Task Update(BrandView model)
    {
        await Free(x => x.name == model.name && x.id_brand != model.id_brand);
        await Change(model.id_brand, model);
    }

    public Task<List<BrandView>> List() => All<BrandView>();

    public Task Delete(int id_brand) => Remove(id_brand);

    public async Task CreateAPI(BrandView model)
    {
        await Free(x => x.id_dalvetix_brand == model.id_dalvetix_brand);
        // Any id_brand sent is zeroed, so the new row gets a generated key instead of the
        // caller's.
        model.id_brand = 0;
        await Add(model);
    }

    public Task UpdateAPI(BrandView model) => ChangeBy(x => x.id_dalvetix_brand == model.id_dalvetix_brand, model);

    public Task DeleteAPI(int id_dalvetix_brand) => SetActive(x => x.id_dalvetix_brand == id_dalvetix_brand, false);

    public Task<List<BrandViewApi>> ListAPI() => All<BrandViewApi>(x => x.id_dalvetix_brand != null);
}
