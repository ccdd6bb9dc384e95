/*
 * Exam method maintenance. Create returns an ExamMethodViewModel, methods are listed for one exam,
 * and one method is made the default by its id. Machine links are added or updated through
 * AppCodeMethodView, which both calls return.
 */
using Kernel.Domain.DTO.Configuration.ExamMethods;

namespace Kernel.Domain.Interfaces;

public interface IExamMethodService
{
    Task<List<ExamMethodViewModel>> List();
    Task<ExamMethodViewModel> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_exam_method);
    Task<List<ExamMethodViewModel>> MethodsFromExam(int id_exam);
    Task ChangeDefaultMethod(int id_exam_method);
    Task<AppCodeMethodView> AddExamMethodMachine(AppCodeMethodView model);
    Task<AppCodeMethodView> UpdateExamMethodMachine(AppCodeMethodView model);
}
