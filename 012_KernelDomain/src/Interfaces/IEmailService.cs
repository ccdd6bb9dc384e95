namespace Kernel.Domain.Interfaces
{
    public interface IEmailService
    {
    }
}
