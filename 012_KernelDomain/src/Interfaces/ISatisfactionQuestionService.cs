namespace Kernel.Domain.Interfaces
{
    public interface ISatisfactionQuestionService
    {
    }
}
