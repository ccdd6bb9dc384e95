/*
 * Brand maintenance locally and through API variants. Both create and update sets take BrandView,
 * API delete is by id_dalvetix_brand, and the API listing returns BrandViewApi.
 */
using Kernel.Domain.DTO.Apis.BrandApi;
using Kernel.Domain.DTO.Configuration.Brands;

namespace Kernel.Domain.Interfaces;

public interface IBrandService
{
    Task Create(BrandView model);
    Task Update(BrandView model);
    Task<List<BrandView>> List();
    Task Delete(int id_brand);
    Task CreateAPI(BrandView model);
    Task UpdateAPI(BrandView model);
    Task DeleteAPI(int id_dalvetix_brand);
    Task<List<BrandViewApi>> ListAPI();
}
