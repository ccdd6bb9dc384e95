/*
 * Keeps the machine catalogue, fed from local ids, from a CSV upload resolved by names, or from an
 * external feed whose id_helen_* keys are resolved to local ids. Create, Update, CreateAPI and
 * UpdateAPI all pass their model through Check before the base Add or Change. Check requires
 * existing branch, section and machine model rows, then calls Free on other machines with the same
 * model and serial number. The CSV upload does its own zero-id check and skips duplicates instead.
 * The API methods find machines by id_helen_machine rather than id_machine.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Apis.Machine;
using Kernel.Domain.DTO.Configuration.Machine;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class MachineService : SyncedCatalogueService<Kernel.Entities.Configuration.Machine>, IMachineService
{
    public MachineService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        // Zero as the own id means the duplicate predicate in Check excludes only a machine whose
        // id is 0.
        await Check(model, 0);
        await Add(model);
    }

    public async Task Update(UpdateViewModel model)
    {
        // The machine's own id is passed so Check leaves it out of the model-and-serial predicate;
        // re-saving a machine with its unchanged serial does not match itself.
        await Check(model, model.id_machine);
        await Change(model.id_machine, model);
    }

    public Task Delete(int id_machine) => Remove(id_machine);

    /// <summary>
    /// Branch and model names come through navigation properties; the section name is looked up by
    /// id_section in a subquery and is null when no section has that id.
    /// </summary>
    public Task<List<MachineViewModel>> List() => _context.Machine.Select(x => new MachineViewModel
    {
        id_machine = x.id_machine, id_helen_machine = x.id_helen_machine, id_branch = x.id_branch, id_machine_model = x.id_machine_model, id_section = x.id_section,
        serial_number = x.serial_number, branch = x.Branch.name, brand = x.MachineModel.brand, model = x.MachineModel.model,
        section = _context.Sections.Where(s => s.id_section == x.id_section).Select(s => s.name).FirstOrDefault()
    }).ToListAsync();

    // Branch, section and model are found by name (case ignored); a machine already there by model and serial number is left as it is.
    public async Task UploadCsvMachine(UploadCsvModel model)
    {
        // Each row is used by its first five fields, f[0] to f[4]; line is only reported in the
        // not-found error.
        foreach (var (f, line) in await CsvRows.Read(model.file, 5))
        {
            // The four names are upper-cased and compared with upper-cased columns, so "North" in
            // the file matches a branch stored as "NORTH"; the serial number in f[4] is kept as
            // written and compared exactly.
            var (branch, section, brand, name) = (f[0].ToUpper(), f[1].ToUpper(), f[2].ToUpper(), f[3].ToUpper());
            var machine = new CreateViewModel
            {
                id_branch = await _context.Branch.Where(x => x.name.ToUpper() == branch).Select(x => x.id_branch).FirstOrDefaultAsync(),
                id_section = await _context.Sections.Where(x => x.name.ToUpper() == section).Select(x => x.id_section).FirstOrDefaultAsync(),
                id_machine_model = await _context.MachineModel.Where(x => x.brand.ToUpper() == brand && x.model.ToUpper() == name).Select(x => x.id_machine_model).FirstOrDefaultAsync(),
                serial_number = f[4]
            };
            // FirstOrDefaultAsync yields 0 for a name with no match, so any zero id marks a failed
            // lookup; the first such row stops the upload, and earlier rows have already gone
            // through Add.
            if (machine.id_branch == 0 || machine.id_section == 0 || machine.id_machine_model == 0) throw new KernelNotFoundException($"Line {line}: branch, section or machine model not found");
            // This path skips Check: a row whose model and serial number are already stored is
            // passed over, so uploading the same file twice adds nothing the second time.
            if (!await _context.Machine.AnyAsync(x => x.id_machine_model == machine.id_machine_model && x.serial_number == machine.serial_number)) await Add(machine);
        }
    }

    public async Task CreateAPI(MachineCreateViewApi model)
    {
        // Any machine already holding this id_helen_machine is passed to Free before the new one
        // is resolved and checked.
        await Free(x => x.id_helen_machine == model.id_helen_machine);
        // Resolve gives 0 for any external id with no local match, and Check then throws not found
        // for it.
        var machine = await Resolve(model);
        await Check(machine, 0);
        await Add(machine);
    }

    public async Task UpdateAPI(UpdateViewModelAPI model)
    {
        var machine = await Resolve(model);
        // The stored machine is found by its external id, and its local id is used so Check
        // excludes it and Change writes that row.
        machine.id_machine = (await FindBy(x => x.id_helen_machine == model.id_helen_machine)).id_machine;
        await Check(machine, machine.id_machine);
        await Change(machine.id_machine, machine);
    }

    /// <summary>
    /// The external status goes to SetActive for the machine with this id_helen_machine, rather
    /// than to Remove.
    /// </summary>
    public Task DeleteApi(UpdateStatusMachineView model) => SetActive(x => x.id_helen_machine == model.id_helen_machine, model.status);

    /// <summary>
    /// The result is passed to Check and Add as a CreateViewModel, so MachineViewModel must be
    /// assignable to it; each of the three id lookups is its own query.
    /// </summary>
    private async Task<MachineViewModel> Resolve(MachineCreateViewApi m) => new MachineViewModel
    {
        id_helen_machine = m.id_helen_machine, serial_number = m.serial_number,
        id_branch = await _context.Branch.Where(x => x.id_helen_branch == m.id_helen_branch).Select(x => x.id_branch).FirstOrDefaultAsync(),
        id_machine_model = await _context.MachineModel.Where(x => x.id_helen_machine_model == m.id_helen_machine_model).Select(x => x.id_machine_model).FirstOrDefaultAsync(),
        id_section = await _context.Sections.Where(x => x.id_helen_section == m.id_helen_section).Select(x => x.id_section).FirstOrDefaultAsync()
    };

    /// <summary>
    /// id_machine is the machine being saved, excluded from the duplicate predicate; callers pass 0
    /// for a new machine.
    /// </summary>
    private async Task Check(CreateViewModel m, int id_machine)
    {
        // Three existence queries; any missing row gives the same message without saying which
        // one.
        if (!await _context.Branch.AnyAsync(x => x.id_branch == m.id_branch) || !await _context.Sections.AnyAsync(x => x.id_section == m.id_section)
            || !await _context.MachineModel.AnyAsync(x => x.id_machine_model == m.id_machine_model)) throw new KernelNotFoundException("Branch, section or machine model not found");
        // Example: saving machine 7 with model 3 and serial "A1" matches machine 9 holding model 3
        // and "A1", but not machine 7 itself.
        await Free(x => x.id_machine_model == m.id_machine_model && x.serial_number == m.serial_number && x.id_machine != id_machine);
    }
}
