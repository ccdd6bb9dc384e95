/*
 * ITrackingService has no members to implement.
 */
namespace Kernel.Domain.Interfaces
{
    public interface ITrackingService
    {
    }
}
