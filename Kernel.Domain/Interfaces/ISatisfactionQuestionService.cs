/*
 * Creates survey questions in bulk, fetches the quiz, and saves answers.
 */
using Kernel.Domain.DTO.Configuration.SatisfactionQuestion;

namespace Kernel.Domain.Interfaces;

public interface ISatisfactionQuestionService
{
    Task Create(List<ListNewQuestionModel> model);
    Task<List<ListPaintQuestion>> PaintQuiz();
    Task AnswerSurvey(SaveAnswersSurvey model);
}
