/*
 * Keeps the prices of each rate. Create and Update run Check first, which requires the rate to
 * exist, exactly one of exam or profile to be set, that target to exist, and no other price in the
 * rate for the same target. List and ListPrice page the queries built by Priced and ExamPrices,
 * which are static and internal and take the context as an argument, like CheckRate.
 */
using Kernel.Data;
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Price;
using Kernel.Domain.DTO.Configuration.Selects;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// The prices of a rate: each for one exam or one profile, with its delivery time in hours.
/// </summary>
public class PriceService : CatalogueService<Price>, IPriceService
{
    public PriceService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        await Check(model, 0);
        await Add(model.Copy(new Price { created_at = DateTime.Now }));
    }

    public async Task Update(UpdateViewModel model)
    {
        // Find runs before Check, so the price is looked up before the model is validated.
        await Find(model.id_price);
        await Check(model, model.id_price);
        await Change(model.id_price, model);
    }

    public Task Delete(int id_price) => Remove(id_price);

    /// <summary>
    /// search matches the exam or profile name only; a null search keeps every price of the rate.
    /// </summary>
    public Task<PageResult<PriceViewModel>> List(int id_rate, IPaginationUtility pagination, string search) => Priced(_context, id_rate, search).ToPageResult(pagination);

    /// <summary>
    /// ListPrice starts from exams rather than prices, so every matching exam is listed, with null
    /// id_price and price where the rate has none; profiles never appear.
    /// </summary>
    public Task<PageResult<PriceDashboardViewModel>> ListPrice(int id_rate, IPaginationUtility pagination, string search) =>
        ExamPrices<PriceDashboardViewModel>(_context, id_rate, search, null).ToPageResult(pagination);

    /// <summary>
    /// Each distinct delivery time appears once, in ascending order, labelled in hours: 24 becomes
    /// value 24 and label "24 h".
    /// </summary>
    public Task<List<SelectItem>> GetTimes() => _context.Price.Where(x => x.delivery_time != null).Select(x => x.delivery_time.Value).Distinct().OrderBy(x => x)
        .Select(x => new SelectItem { value = x, label = x + " h" }).ToListAsync();

    private async Task Check(CreateViewModel model, int id_price)
    {
        await CheckRate(_context, model.id_rate);
        // Comparing the two null tests rejects both set and both missing in one check.
        if ((model.id_exam == null) == (model.id_profile == null)) throw new KernelConflictException("A price is for one exam or one profile");
        if (!await _context.Exams.AnyAsync(x => x.id_exam == model.id_exam) && !await _context.Profiles.AnyAsync(x => x.id_profile == model.id_profile))
            throw new KernelNotFoundException("Exam or profile not found");
        // The id_price test lets an update keep its own row; with a null id_exam or id_profile in
        // the model, EF compares the column with IS NULL, so two prices for the same profile still
        // collide.
        if (await _context.Price.AnyAsync(x => x.id_price != id_price && x.id_rate == model.id_rate && x.id_exam == model.id_exam && x.id_profile == model.id_profile))
            throw new KernelConflictException("The rate already has a price for it");
    }

    /// <summary>
    /// Throws not found unless the rate exists.
    /// </summary>
    internal static async Task CheckRate(DbContextKernel context, int id_rate)
    {
        if (!await context.Rates.AnyAsync(x => x.id_rate == id_rate)) throw new KernelNotFoundException("Rate not found");
    }

    // The prices of the rate with the code and name of their exam or profile; a deleted test's price is hidden with it.
    internal static IQueryable<PriceViewModel> Priced(DbContextKernel context, int id_rate, string search) =>
        from p in context.Price.Where(x => x.id_rate == id_rate)
        from e in context.Exams.Where(x => x.id_exam == p.id_exam).DefaultIfEmpty()
        from f in context.Profiles.Where(x => x.id_profile == p.id_profile).DefaultIfEmpty()
        let name = e.name ?? f.name
        where (e != null || f != null) && (search == null || name.Contains(search))
        orderby name
        select new PriceViewModel { id_price = p.id_price, id_rate = p.id_rate, id_exam = p.id_exam, id_profile = p.id_profile, code = e.code ?? f.code, name = name, price = p.price, delivery_time = p.delivery_time };

    // Exams found by code or name (in the section, if given) with their price in the rate, null where it has none.
    internal static IQueryable<T> ExamPrices<T>(DbContextKernel context, int id_rate, string search, int? id_section) where T : ExamPriceViewModel, new() =>
        from e in context.Exams.Where(x => (search == null || x.name.Contains(search) || x.code.Contains(search)) && (id_section == null || x.id_section == id_section))
        from p in context.Price.Where(x => x.id_rate == id_rate && x.id_exam == e.id_exam).DefaultIfEmpty()
        orderby e.name
        select new T { id_price = p == null ? null : p.id_price, id_exam = e.id_exam, code = e.code, name = e.name, price = p == null ? null : p.price };
}
