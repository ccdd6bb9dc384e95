/*
 * Medical results by NIM: reading with a password, downloading sheets, emailing selected exams,
 * and building standard or microbiology results.
 */
using Kernel.Domain.DTO.Configuration.PrintResultCaptures;

namespace Kernel.Domain.Interfaces
{
    public interface IPrintResultService
    {
        Task<MedicalResultsView> GetResultFromNimAndPassword(string nim, string password);
        /// <summary>
        /// lista_exames defaults to null and letter to false, so callers may omit both.
        /// </summary>
        Task<string> DownloadSheetResults(string nim, string password, int type, int mode, bool is_printed, bool is_micro_sanitary, List<int> lista_exames = null, bool letter = false);
        Task SendResultForEmail(string nim, int userId, string doctor, List<int> lista_exames);
        Task MakeResult(string nim, int mode, bool is_printed);
        Task MakeResultMicrobiology(string nim, bool is_printed);
    }
}
