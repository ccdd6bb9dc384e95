/*
 * Exam indication maintenance: create, update and delete, list all, search by query text, and find
 * one by id. It also has a massive update from an uploaded file.
 */
using Kernel.Domain.DTO.Configuration.ExamIndications;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Interfaces;

public interface IExamIndicationService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<ExamIndicationViewModel>> ListExamIndications();
    Task Delete(int id_exam_indication);
    Task<List<SearchIndicationsViewModel>> ListIndications(string query);
    Task<FindById> FindIndication(int id_exam_indication);
    Task MassiveUpdate(IFormFile file);
}
