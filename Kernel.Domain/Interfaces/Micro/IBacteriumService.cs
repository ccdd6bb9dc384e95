/*
 * Declares the bacterium catalogue operations. It adds removing a bacterium from one work order
 * exam's capture and validating bacteria for a released exam on behalf of a user id.
 */
using Kernel.Domain.DTO.Configuration.Micro.Bacteriums;
using Kernel.Domain.DTO.Configuration.ResultCapture;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface IBacteriumService
    {
        Task Create(BacteriumViewModel model);
        Task Update(BacteriumViewModel model);
        Task<List<BacteriumViewModel>> List();
        Task Delete(int id_mic_bacterium);
        Task DeleteBacteriumInCapture(int id_work_order_exam, int id_mic_bacterium);
        Task ValidateBacterium(ReleaseExam releaseExam, int id_usuario);
    }
}
