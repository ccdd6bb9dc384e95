/*
 * Declares IStickerService with no members at all.
 */
namespace Kernel.Domain.Interfaces
{
    public interface IStickerService
    {
    }
}
