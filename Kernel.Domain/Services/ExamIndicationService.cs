/*
 * Keeps the catalogue of exam indications on top of the generic CatalogueService members and adds
 * a bulk load from CSV. Create, Update, Delete and the lists hand their work straight to the base
 * members. MassiveUpdate reads the file line by line and stages each add or rename on the shared
 * context. It then writes all of them with one save at the end.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ExamIndications;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class ExamIndicationService : CatalogueService<ExamIndication>, IExamIndicationService
{
    public ExamIndicationService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(CreateViewModel model) => Add(model);

    public Task Update(UpdateViewModel model) => Change(model.id_exam_indication, model);

    public Task<List<ExamIndicationViewModel>> ListExamIndications() => All<ExamIndicationViewModel>();

    public Task Delete(int id_exam_indication) => Remove(id_exam_indication);

    /// <summary>
    /// A null query becomes "", and Contains("") matches every name, so the whole list comes back.
    /// </summary>
    public Task<List<SearchIndicationsViewModel>> ListIndications(string query) => All<SearchIndicationsViewModel>(x => x.name.Contains(query ?? ""));

    public async Task<FindById> FindIndication(int id_exam_indication) => (await Find(id_exam_indication)).Copy<FindById>();

    // Each CSV line is "id,name": an existing id is renamed, a blank or 0 id adds the indication; a header line is passed over.
    public async Task MassiveUpdate(IFormFile file)
    {
        using var reader = new StreamReader(file.OpenReadStream());
        while (await reader.ReadLineAsync() is { } line)
        {
            // At most two cells are made, so commas inside the name stay: "3,Fasting, 8 hours"
            // gives id 3 and the name "Fasting, 8 hours".
            var cells = line.Split(',', 2);
            // A header such as "id,name" fails the parse and is skipped, as are lines without a
            // name. int.TryParse accepts surrounding spaces, so " 7" still reads as 7.
            if (cells.Length < 2 || cells[1].Trim() == "" || !int.TryParse(cells[0].Trim() == "" ? "0" : cells[0], out var id)) continue;
            // Quotes around the name are stripped after trimming: "\"Fasting\"" is stored as
            // Fasting.
            var model = new UpdateViewModel { id_exam_indication = id, name = cells[1].Trim().Trim('"') };
            if (model.id_exam_indication == 0) _context.ExamIndication.Add(model.Copy(new ExamIndication()));
            else model.Copy(await Find(model.id_exam_indication));
        }
        await _context.SaveChangesAsync();
    }
}
