/*
 * Lists temporary patients by code, and work orders filtered by patient id and code.
 */
using Kernel.Domain.DTO.Apis.MineRioApi;

namespace Kernel.Domain.Interfaces
{
    public interface IMineRioService
    {
        Task<List<ListPatientTemp>> List(string code);
        Task<List<ListFilterWorkOrderPatient>> ListFilter(int id_patient, string code);
    }
}
