/*
 * Declares the microbiology quoter: creating a quote for a user and rendering it as a PDF answered
 * as a string. It also covers listing quotes by date range, finding or detailing one by its code,
 * saving sampling data and individual samples, and updating a quote.
 */
using Kernel.Domain.DTO.Configuration.Micro.Quoter;
using Kernel.Domain.DTO.Configuration.Quoter;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface IQuoterDeterminationsService
    {
        Task<QuoterMicViewModel> Create(CreateQuoterModel model, int id_usuario);
        Task<string> CreatePdfQuoter(GetQuoterModel model);
        Task<List<ItemDiary>> ListQuoter(string date1, string date2);
        Task<DataSampling> DetailQuoter(string code);
        Task<DataSampling> SaveQuoter(DataSampling model);
        Task<ItemDetailSample> SaveIndividualSample(ItemDetailSample model);
        Task<QuoterMicViewModel> FindQuoter(string code);
        Task Update(UpdateQuoter model, int id_usuario);
        Task<RespItemDetailSample> GetDataDetailSample(int id_mic_detail_sample);
        Task<List<ListQuoterMicViewModel>> ListMic(string date_from, string date_to);
    }
}
