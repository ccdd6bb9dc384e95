/*
 * Exception for conflicts, built with or without a message. It adds nothing to Exception.
 */
namespace Kernel.Domain.Exceptions
{
    public class KernelConflictException : Exception
    {
        public KernelConflictException() { }

        public KernelConflictException(string message) : base(message) { }
    }
}
