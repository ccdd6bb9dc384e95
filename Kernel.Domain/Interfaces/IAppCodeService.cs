/*
 * App code maintenance and lookups. Create and Update take the same AppCodeView, while
 * UpdateCodeApp has its own model. Codes are listed per machine model.
 */
using Kernel.Domain.DTO.Apis;
using Kernel.Domain.DTO.Apis.AppCodesApi;
using Kernel.Domain.DTO.Configuration.AppCodes;

namespace Kernel.Domain.Interfaces;

public interface IAppCodeService
{
    Task Create(AppCodeView model);
    Task Update(AppCodeView model);
    Task<List<AppCodeListView>> ListAnalytes();
    Task Delete(int id_app_code);
    Task<List<AppCodesInterfaz>> ListInterfaceAppCodes(int id_machine_model);
    Task UpdateCodeApp(UpdateAppCodeView model);
    /// <summary>
    /// Takes a list of requests and answers them all in one call.
    /// </summary>
    Task<List<ListAppCodesExams>> ListAppCodesExam(List<GetListAppCodes> model);
    Task<ResponseViewAppCodePatient> ListAppCodeByPatient(ModelAppCodeByNim model);
    Task<ListToExamByAppCodes> ListExamsByAppCode(ModelViewByAppCode model);
}
