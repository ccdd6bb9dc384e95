/*
 * Rates: create, update and delete, a lookup by id, and CreateExcelRate returning a string.
 */
using Kernel.Domain.DTO.Configuration.Rates;

namespace Kernel.Domain.Interfaces;

public interface IRateService
{
    Task<List<RateViewModel>> List();
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_rate);
    Task<FindRateViewModel> GetRateId(int id_rate);
    Task<string> CreateExcelRate(int id_rate);
}
