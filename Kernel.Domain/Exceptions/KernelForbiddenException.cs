/*
 * Exception for forbidden operations, built with or without a message. It adds nothing to
 * Exception.
 */
namespace Kernel.Domain.Exceptions
{
    public class KernelForbiddenException : Exception
    {
        public KernelForbiddenException() { }

        public KernelForbiddenException(string message) : base(message) { }
    }
}
