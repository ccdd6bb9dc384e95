/*
 * Handles external laboratory tests. Create and update accept lists, so several tests go in one
 * call, and listing is keyed by laboratory.
 */
using Kernel.Domain.DTO.Configuration.ExternalLaboratoryTests;

namespace Kernel.Domain.Interfaces;

public interface IExternalLaboratoryTestsService
{
    Task CreateExternalLaboratoryTest(List<CreateViewModel> model);
    Task UpdateExternalLaboratoryTest(List<UpdateExternalLaboratoryTests> model);
    Task Delete(int id_external_laboratory_test);
    /// <summary>
    /// Deletes by a reception id, a different key from the test id that Delete takes.
    /// </summary>
    Task DeleteReceptions(int id_external_laboratory_test_reception);
    Task<List<ListExternalLaboratoryTest>> ListExternalLaboratoryTests(int id_external_laboratory);
}
