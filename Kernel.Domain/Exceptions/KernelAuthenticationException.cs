/*
 * Exception for failed authentication, built with or without a message. It adds nothing to
 * Exception.
 */
namespace Kernel.Domain.Exceptions
{
    public class KernelAuthenticationException : Exception
    {
        public KernelAuthenticationException() { }

        public KernelAuthenticationException(string message) : base(message) { }
    }
}
