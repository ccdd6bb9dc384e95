/*
 * Exception for items not found, built with or without a message. It adds nothing to Exception.
 */
namespace Kernel.Domain.Exceptions
{
    public class KernelNotFoundException : Exception
    {
        public KernelNotFoundException() { }

        public KernelNotFoundException(string message) : base(message) { }
    }
}
