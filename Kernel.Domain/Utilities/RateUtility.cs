using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Utilities;

public static class RateUtility
{
    /// <summary>
    /// The rates that may price a sale, first to last: the company's, the patient's, the doctor's, the commercial line's
    /// and the branch's, then the default rate.
    /// </summary>
    public static async Task<List<int>> RatesOf(this DbContextKernel context, int? id_company, int? id_patient, int? id_doctor, int? id_commercial_line, int? id_branch) => new[]
    {
        await context.Company.Where(x => x.id_company == id_company).Select(x => x.id_rate).FirstOrDefaultAsync(),
        await context.Patients.Where(x => x.id_patient == id_patient).Select(x => x.id_rate).FirstOrDefaultAsync(),
        await context.Doctor.Where(x => x.id_doctor == id_doctor).Select(x => x.id_rate).FirstOrDefaultAsync(),
        await context.CommercialLine.Where(x => x.id_commercial_line == id_commercial_line).Select(x => x.id_rate).FirstOrDefaultAsync(),
        await context.Branch.Where(x => x.id_branch == id_branch).Select(x => x.id_rate).FirstOrDefaultAsync(),
        await context.Rates.Where(x => x.is_default).Select(x => (int?)x.id_rate).FirstOrDefaultAsync()
    }.Where(r => r != null).Select(r => r.Value).ToList();

    /// <summary>The price of an exam or a profile in the first of the rates that prices it, or null.</summary>
    public static async Task<Price> PriceIn(this DbContextKernel context, List<int> rates, int? id_exam, int? id_profile)
    {
        var prices = await context.Price.Where(p => rates.Contains(p.id_rate) && p.id_exam == id_exam && p.id_profile == id_profile).ToListAsync();
        return rates.Select(r => prices.FirstOrDefault(p => p.id_rate == r)).FirstOrDefault(p => p != null);
    }
}
