/*
 * Reads a whole file into bytes, its path parts joined by Path.Combine.
 */
namespace Kernel.Domain.Utilities
{
    public class IFromFileUtility
    {
        public byte[] getImage(params string[] path) => File.ReadAllBytes(Path.Combine(path));
    }
}
