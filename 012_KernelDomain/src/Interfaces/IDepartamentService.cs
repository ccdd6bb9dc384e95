namespace Kernel.Domain.Interfaces
{
    public interface IDepartamentService
    {
    }
}
