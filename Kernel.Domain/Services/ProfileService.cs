/*
 * Profiles kept through CatalogueService helpers. Create and Update run Check (the code is not
 * taken by another profile, and every exam id is known), write the profile, then let AddExams link
 * the exams not yet linked. Search merges matching profiles and exams into one list tagged
 * "profile" or "exam", narrowed to priced items for work orders, and the list methods differ only
 * in its flags. FindProfileId prices a profile through the context's RatesOf and PriceIn.
 * UploadProfileCsv builds profiles and their exams from a file.
 */
using System.Globalization;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Profiles;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// Profiles: packages of exams ordered together under one code and one price per rate.
/// </summary>
public class ProfileService : CatalogueService<Profile>, IProfileService
{
    public ProfileService(DbContextKernel context) : base(context)
    {
    }

    public Task<List<ProfileViewModel>> List() => All<ProfileViewModel>();

    public async Task<ProfileViewModel> Create(CreateViewModel model)
    {
        // 0 as the id makes any profile already holding the code a conflict.
        await Check(model, 0);
        var row = await Add(model);
        // Add has to come first because AddExams needs the new id_profile.
        await AddExams(row.id_profile, model.exams);
        return row.Copy<ProfileViewModel>();
    }

    // The exams given join the profile's own; DeleteExamProfile takes one out.
    public async Task Update(UpdateViewModel model)
    {
        await Check(model, model.id_profile);
        await Change(model.id_profile, model);
        await AddExams(model.id_profile, model.exams);
    }

    public Task Delete(int id_profile) => Remove(id_profile);

    public async Task DeleteExamProfile(int id_profile, int id_profile_exam)
    {
        // The link is looked up only under the profile given, so the id of another profile's exam
        // is not found.
        _context.ProfileExams.Remove(await _context.ProfileExams.FirstOrDefaultAsync(x => x.id_profile == id_profile && x.id_profile_exam == id_profile_exam)
            ?? throw new KernelNotFoundException("The profile has no such exam"));
        await _context.SaveChangesAsync();
    }

    public Task<List<SearchProfileExam>> ListProfileExam(string query, bool isWorkOrder) => Search<SearchProfileExam>(query, isWorkOrder, false);

    public Task<List<SearchProfileExamCode>> ListProfileExamCode(string query) => Search<SearchProfileExamCode>(query, false, true);

    // Each profile found with the exams it brings; an exam brings itself.
    public async Task<List<SearchProfileSupplies>> ListProfileSupplies(string query, bool isWorkOrder)
    {
        var items = await Search<SearchProfileSupplies>(query, isWorkOrder, false);
        foreach (var x in items)
            x.exams = x.tipo == "exam" ? new() { x.name } : (await ExamsOf(x.id)).Select(e => e.name).ToList();
        return items;
    }

    /// <summary>
    /// A null query becomes "", which every name contains, so all profiles come back.
    /// </summary>
    public Task<List<SearchProfile>> ListProfile(string query) => All<SearchProfile>(x => x.name.Contains(query ?? "") || x.code.Contains(query ?? ""));

    public async Task<ProfileViewModelById> ListProfileById(int id_profile) => (await Find(id_profile)).Copy(new ProfileViewModelById { exams = await ExamsOf(id_profile) });

    // The price is the profile's in the first rate of the sale that prices it, as for exams; without one the answer is empty,
    // or not found when validation is strict.
    public async Task<FindProfileViewModel> FindProfileId(int id_profile, int id_branch, int id_commercial_line, int id_patient, int id_company, int id_doctor, bool is_membership, bool validation_strict, bool with_exams)
    {
        var profile = await Find(id_profile);
        var price = await _context.PriceIn(await _context.RatesOf(id_company, id_patient, id_doctor, id_commercial_line, id_branch), null, id_profile);
        if (price == null) return validation_strict ? throw new KernelNotFoundException("The profile has no price") : null;
        // A membership without its own price pays the normal one: price 500 and membership_price
        // null give 500.
        return profile.Copy(new FindProfileViewModel { id_rate = price.id_rate, price = is_membership ? price.membership_price ?? price.price : price.price, exams = with_exams ? await ExamsOf(id_profile) : null });
    }

    public async Task<ProfileExamViewModel> FindProfileExamFromIdType(int id_profile_exam, string tipo)
    {
        // Any tipo other than "profile" is read as an exam id.
        if (tipo == "profile") return (await ListProfileById(id_profile_exam)).Copy(new ProfileExamViewModel { id = id_profile_exam, tipo = tipo });
        var exam = await _context.Exams.FindAsync(id_profile_exam) ?? throw new KernelNotFoundException("Exam not found");
        return new ProfileExamViewModel { id = exam.id_exam, code = exam.code, name = exam.name, tipo = "exam" };
    }

    // After a header line, each line is "profile code,profile name,exam code": the profile is added or renamed and gets the exam.
    public async Task UploadProfileCsv(UploadProfilesCsv model)
    {
        using var reader = new StreamReader(model.file.OpenReadStream());
        // Splitting on '\n' leaves any '\r' for Trim to remove; the quotes around each cell go
        // too, and lines with fewer than three cells, such as a blank last line, are dropped. The
        // line "P01","Lipid panel","GLU" gives [P01, Lipid panel, GLU]; a comma inside a quoted
        // cell splits it.
        var rows = (await reader.ReadToEndAsync()).Split('\n').Skip(1).Select(l => l.Split(',').Select(c => c.Trim().Trim('"')).ToArray()).Where(c => c.Length >= 3).ToList();
        var codes = rows.Select(c => c[2]).Distinct().ToList();
        var exams = await _context.Exams.Where(x => codes.Contains(x.code)).ToDictionaryAsync(x => x.code, x => x.id_exam);
        // Every exam code is checked before any profile is touched; the error names the first
        // unknown one.
        if (codes.FirstOrDefault(c => !exams.ContainsKey(c)) is { } missing) throw new KernelNotFoundException($"Exam {missing} not found");
        foreach (var g in rows.GroupBy(c => c[0]))
        {
            // Profiles are matched by code; the name comes from the group's first line, so later
            // lines with the same code cannot rename it.
            var profile = await _context.Profiles.FirstOrDefaultAsync(x => x.code == g.Key) ?? _context.Profiles.Add(new Profile { code = g.Key }).Entity;
            profile.name = g.First()[1];
            // Saved here so a new profile has its id before AddExams links to it.
            await _context.SaveChangesAsync();
            await AddExams(profile.id_profile, g.Select(c => exams[c[2]]));
        }
    }

    public Task<List<ListPricesByRates>> getPriceFromRates(int id_profile) =>
        (from p in _context.Price.Where(x => x.id_profile == id_profile)
         join r in _context.Rates on p.id_rate equals r.id_rate
         select new ListPricesByRates { id_rate = r.id_rate, rate = r.name, price = p.price }).ToListAsync();

    // A number is rounded to the decimals of the analyte; anything else is given back as it is.
    public async Task<string> RecorteCadena(string numero, int id_analyte)
    {
        var analyte = await _context.Analytes.FindAsync(id_analyte) ?? throw new KernelNotFoundException("Analyte not found");
        // Parsed with the invariant culture, so '.' is the decimal point and ',' groups thousands.
        // With 2 decimals "3.14159" gives "3.14" and "1,234.5" gives "1234.50"; with 0 decimals
        // "2.5" gives "3" because halves round away from zero.
        return decimal.TryParse(numero, NumberStyles.Number, CultureInfo.InvariantCulture, out var value)
            ? Math.Round(value, analyte.decimals, MidpointRounding.AwayFromZero).ToString("F" + analyte.decimals, CultureInfo.InvariantCulture) : numero;
    }

    private async Task Check(CreateViewModel model, int id_profile)
    {
        if (await _context.Profiles.AnyAsync(x => x.code == model.code && x.id_profile != id_profile)) throw new KernelConflictException("A profile has this code");
        // Compares how many of the ids exist with how many distinct ids were sent: for [4, 4, 9]
        // with only 4 in Exams, 1 < 2 and the call fails.
        if (await _context.Exams.CountAsync(x => model.exams.Contains(x.id_exam)) < model.exams.Distinct().Count()) throw new KernelNotFoundException("Exam not found");
    }

    private async Task AddExams(int id_profile, IEnumerable<int> exams)
    {
        // Distinct and Except leave out repeats and exams already linked, so calling it again with
        // the same ids adds nothing.
        var ids = exams.Distinct().Except(await _context.ProfileExams.Where(x => x.id_profile == id_profile).Select(x => x.id_exam).ToListAsync());
        _context.ProfileExams.AddRange(ids.Select(id => new ProfileExam { id_profile = id_profile, id_exam = id }));
        await _context.SaveChangesAsync();
    }

    private Task<List<ProfileExamViewModel>> ExamsOf(int id_profile) =>
        (from x in _context.ProfileExams.Where(x => x.id_profile == id_profile)
         join e in _context.Exams on x.id_exam equals e.id_exam
         select new ProfileExamViewModel { id_profile_exam = x.id_profile_exam, id = e.id_exam, code = e.code, name = e.name, tipo = "exam" }).ToListAsync();

    // Profiles and exams whose name or code holds the query (whose code starts with it, by code); for a work order, only those with a price.
    private async Task<List<T>> Search<T>(string query, bool isWorkOrder, bool byCode) where T : SearchProfileExam, new()
    {
        query ??= "";
        // ?: binds looser than ||, so byCode uses StartsWith alone, and otherwise either Contains
        // may match.
        var profiles = await _context.Profiles.Where(x => byCode ? x.code.StartsWith(query) : x.name.Contains(query) || x.code.Contains(query))
            .Select(x => new T { id = x.id_profile, code = x.code, name = x.name, tipo = "profile" }).ToListAsync();
        var exams = await _context.Exams.Where(x => byCode ? x.code.StartsWith(query) : x.name.Contains(query) || x.code.Contains(query))
            .Select(x => new T { id = x.id_exam, code = x.code, name = x.name, tipo = "exam" }).ToListAsync();
        // Every price row's exam and profile ids are loaded; an item stays when some row names it,
        // by id_exam for exams and by id_profile for profiles.
        var priced = isWorkOrder ? await _context.Price.Select(x => new { x.id_exam, x.id_profile }).ToListAsync() : null;
        return profiles.Concat(exams).Where(x => priced == null || priced.Any(p => x.tipo == "exam" ? p.id_exam == x.id : p.id_profile == x.id)).ToList();
    }
}
