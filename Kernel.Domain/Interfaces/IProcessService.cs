/*
 * Processes: create, update, list and delete on ProcessModel, plus saving and reading the
 * processes attached to a section or an exam, and listing a section's users.
 */
using Kernel.Domain.DTO.Configuration.Processes;

namespace Kernel.Domain.Interfaces;

public interface IProcessService
{
    Task Create(ProcessModel model);
    Task Update(ProcessModel model);
    Task<List<ProcessModel>> List();
    Task Delete(int id_area);
    Task SaveProccesInSection(SectionProcessModel model);
    Task<List<ProcessModel>> GetProccessInSection(int id_section, bool enable_reception);
    Task SaveOrUpdateProccesesInExam(SectionProcessModel model);
    Task<List<ProcessModel>> GetProccessInExam(int id_exam);
    Task<List<UserSectionViewModel>> GetUsersFromSection(int id_section);
}
