/*
 * Prices: create, update and delete, two paged listings filtered by rate id and search text, and
 * GetTimes returning select items.
 */
using Kernel.Domain.DTO.Configuration.Price;
using Kernel.Domain.DTO.Configuration.Selects;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces;

public interface IPriceService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_price);
    Task<PageResult<PriceViewModel>> List(int id_rate, IPaginationUtility pagination, string search);
    Task<PageResult<PriceDashboardViewModel>> ListPrice(int id_rate, IPaginationUtility pagination, string search);
    Task<List<SelectItem>> GetTimes();
}
