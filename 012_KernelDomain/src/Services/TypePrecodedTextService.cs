using Kernel.Data;
using Kernel.Domain.DTO.Configuration.TypePrecodedTexts;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class TypePrecodedTextService(DbContextKernel context) : ITypePrecodedTextService
{
    public async Task<TypePrecodedTextViewModel> Create(CreateViewModel model)
    {
        var row = model.Copy(new TypePrecodedText());
        context.TypePrecodedText.Add(row);
        await context.SaveChangesAsync();
        return row.Copy<TypePrecodedTextViewModel>();
    }

    public async Task Update(UpdateViewModel model)
    {
        model.Copy(await Find(model.id_type_precoded_text));
        await context.SaveChangesAsync();
    }

    public async Task<List<TypePrecodedTextViewModel>> List() => (await context.TypePrecodedText.ToListAsync()).Select(x => x.Copy<TypePrecodedTextViewModel>()).ToList();

    public async Task Delete(int id_type_precoded_text)
    {
        (await Find(id_type_precoded_text)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<TypePrecodedText> Find(int id) => await context.TypePrecodedText.FirstOrDefaultAsync(x => x.id_type_precoded_text == id) ?? throw new KernelNotFoundException("TypePrecodedText not found");
}
