namespace Kernel.Domain.Interfaces
{
    public interface IPrintTicketService
    {
    }
}
