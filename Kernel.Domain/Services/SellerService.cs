/*
 * Seller catalogue whose methods pass straight to the shared catalogue operations; Update and
 * Delete address the row by id_seller.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Sellers;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class SellerService : CatalogueService<Seller>, ISellerService
{
    public SellerService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(CreateViewModel model) => Add(model);

    public Task Update(UpdateViewModel model) => Change(model.id_seller, model);

    public Task<List<SellerViewModel>> List() => All<SellerViewModel>();

    public Task Delete(int id_seller) => Remove(id_seller);
}
