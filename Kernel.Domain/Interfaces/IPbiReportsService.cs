/*
 * Declares IPbiReportsService with no members, so it requires nothing of implementers.
 */
namespace Kernel.Domain.Interfaces
{
    public interface IPbiReportsService
    {
    }
}
