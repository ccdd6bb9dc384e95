/*
 * Branch maintenance in two sets. Local create, update, delete and listings use the Branches DTOs,
 * while API variants are keyed by id_helen_branch and use the Apis DTOs. It also counts incomplete
 * branches and loads branches from an uploaded CSV file.
 */
using Kernel.Domain.DTO.Apis.BranchesApi;
using Kernel.Domain.DTO.Configuration.Branches;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Interfaces;

public interface IBranchService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_branch);
    Task<List<BranchViewModel>> List();
    Task<List<BranchCommercialLineViewModel>> ListBranchCommercialLine(int id_commercial_line);
    Task<BranchViewModel> GetBranchById(int id_branch);
    Task<int> GetBranchesImcomplete();
    Task UploadBranchCsv(IFormFile file);
    Task CreateAPI(CreateViewModelApi model);
    Task UpdateAPI(UpdateViewModelApi model);
    Task DeleteAPI(int id_helen_branch);
    Task<List<BranchViewModelApi>> ListApi();
    /// <summary>
    /// Returns the same type as ListApi.
    /// </summary>
    Task<List<BranchViewModelApi>> ListLocalStorage();
}
