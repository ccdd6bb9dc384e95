/*
 * ITabPriceExamService is an interface with no members.
 */
namespace Kernel.Domain.Interfaces
{
    public interface ITabPriceExamService
    {
    }
}
