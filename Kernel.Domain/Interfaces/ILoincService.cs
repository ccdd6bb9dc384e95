/*
 * Provides an async LOINC text search and a synchronous CodigoBarras that returns a string.
 */
using Kernel.Domain.DTO.Configuration.Loincs;

namespace Kernel.Domain.Interfaces;

public interface ILoincService
{
    Task<List<LoincViewModel>> Search(string query);
    string CodigoBarras();
}
