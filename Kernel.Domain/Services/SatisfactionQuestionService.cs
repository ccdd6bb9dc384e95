/*
 * Stores satisfaction survey questions and the answers given for a work order. PaintQuiz loads
 * every question and copies each one into a view row in memory.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.SatisfactionQuestion;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class SatisfactionQuestionService : ISatisfactionQuestionService
{
    private readonly DbContextKernel _context;

    public SatisfactionQuestionService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task Create(List<ListNewQuestionModel> model)
    {
        // An empty list adds nothing, and the save then writes nothing.
        _context.SatisfactionQuestion.AddRange(model.Select(x => new SatisfactionQuestion { question = x.question }));
        await _context.SaveChangesAsync();
    }

    public async Task<List<ListPaintQuestion>> PaintQuiz() => (await _context.SatisfactionQuestion.ToListAsync()).Select(x => x.Copy<ListPaintQuestion>()).ToList();

    public async Task AnswerSurvey(SaveAnswersSurvey model)
    {
        // Question ids are deduplicated only for the existence check: two answers to the same
        // question are both stored.
        var ids = model.answers.Select(x => x.id_satisfaction_question).Distinct().ToList();
        // One unknown question id throws before any answer is added; the work order id is not
        // checked here.
        if (await _context.SatisfactionQuestion.CountAsync(x => ids.Contains(x.id_satisfaction_question)) != ids.Count) throw new KernelNotFoundException("Question not found");
        _context.SatisfactionAnswer.AddRange(model.answers.Select(x => new SatisfactionAnswer { id_satisfaction_question = x.id_satisfaction_question, id_work_order = model.id_work_order, answer = x.answer, created_at = DateTime.Now }));
        await _context.SaveChangesAsync();
    }
}
