/*
 * IStateService is empty, declaring no members for implementers.
 */
namespace Kernel.Domain.Interfaces
{
    public interface IStateService
    {
    }
}
