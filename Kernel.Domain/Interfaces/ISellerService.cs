/*
 * Sellers: list, create, update and delete by id.
 */
using Kernel.Domain.DTO.Configuration.Sellers;

namespace Kernel.Domain.Interfaces;

public interface ISellerService
{
    Task<List<SellerViewModel>> List();
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_seller);
}
