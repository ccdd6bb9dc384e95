/*
 * Exam routing between branches: create or update in one call, delete by source branch,
 * destination branch and exam, and list per branch.
 */
using Kernel.Domain.DTO.Configuration.ExamBranchesMaquila;

namespace Kernel.Domain.Interfaces;

public interface IExamBranchesMaquilaService
{
    Task CreateOrUpdate(CreateViewModel model);
    Task Delete(int id_branch, int id_branch_destination, int id_exam);
    Task<List<ListExamsBranches>> ListExamsBranch(int id_branch);
}
