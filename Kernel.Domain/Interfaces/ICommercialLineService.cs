/*
 * Commercial line maintenance: local create, update, delete and listings, including views combined
 * with branches. API variants are keyed by id_dalvetix_commercial_line.
 */
using Kernel.Domain.DTO.Apis.CommercialLineApi;
using Kernel.Domain.DTO.Configuration.CommercialLine;

namespace Kernel.Domain.Interfaces;

public interface ICommercialLineService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_commercial_line);
    Task<List<CommercialLineViewModel>> List();
    Task<List<CommercialLineBranchView>> ListCommercialLineChildrenBranch();
    Task<List<CommercialBranchViewModel>> ListCommercialBranch();
    Task CreateAPI(CreateViewModelApi model);
    Task UpdateAPI(UpdateViewModelApi model);
    Task DeleteAPI(int id_dalvetix_commercial_line);
    /// <summary>
    /// Returns the same view type as List.
    /// </summary>
    Task<List<CommercialLineViewModel>> ListAPI();
}
