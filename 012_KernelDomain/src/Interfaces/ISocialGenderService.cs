namespace Kernel.Domain.Interfaces
{
    public interface ISocialGenderService
    {
    }
}
