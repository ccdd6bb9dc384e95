/*
 * Save writes a quote: it checks the sample types, sets the user and total, and replaces the
 * detail rows. Create adds the header first so it gets an id, then derives the code from that id.
 * Update removes the old details before Save writes the new ones. FindQuoter, DetailQuoter and the
 * PDF all reach a quote by its code. Sampling is one Sampling row per quote, read or created here,
 * plus DetailSample rows written by SaveQuoter and SaveIndividualSample.
 */
using System.Linq.Expressions;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.Quoter;
using Kernel.Domain.DTO.Configuration.Quoter;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Micro;

/// <summary>
/// Quotes of determinations (price × quantity each) on sample types, and the sampling done for a quote:
/// its samples, each of a type, taken in a site area and read with a thermometer.
/// </summary>
public class QuoterDeterminationsService : IQuoterDeterminationsService
{
    private readonly DbContextKernel _context;
    /// <summary>
    /// Used only by CreatePdfQuoter to mail the PDF.
    /// </summary>
    private readonly IEmailService _emailService;

    public QuoterDeterminationsService(DbContextKernel context, IEmailService emailService)
    {
        _context = context;
        _emailService = emailService;
    }

    public async Task<QuoterMicViewModel> Create(CreateQuoterModel model, int id_usuario)
    {
        // created_at is set here in local time; the other fields come from the model.
        var quoter = model.Copy(new QuoterDeterminations { created_at = DateTime.Now });
        _context.Add(quoter);
        // Save's first SaveChanges inserts the header, which gives it the database id the details
        // and code need.
        await Save(quoter, model, id_usuario);
        // The id is padded to six digits, so id 42 gives DET-000042; the code can only be set
        // after the id exists.
        quoter.code = $"DET-{quoter.id_quoter_determination:D6}";
        await _context.SaveChangesAsync();
        return await FindQuoter(quoter.code);
    }

    public async Task Update(UpdateQuoter model, int id_usuario)
    {
        // The stored quote is loaded, or not found is thrown, and the model's values are copied
        // onto it.
        var quoter = model.Copy(await Quote(x => x.id_quoter_determination == model.id_quoter_determination));
        // These removals are committed by Save's first SaveChanges together with the header
        // changes, before the new rows are added.
        _context.RemoveRange(_context.QuoterDeterDetails.Where(x => x.id_quoter_determination == quoter.id_quoter_determination));
        _context.RemoveRange(_context.QuoterTypeSamples.Where(x => x.id_quoter_determination == quoter.id_quoter_determination));
        await Save(quoter, model, id_usuario);
    }

    public async Task<QuoterMicViewModel> FindQuoter(string code)
    {
        // Throws not found for an unknown code.
        var quoter = await Quote(x => x.code == code);
        // The determinations and sample types are loaded in two separate queries and attached to
        // the copied header.
        return quoter.Copy(new QuoterMicViewModel
        {
            determinations = (await _context.QuoterDeterDetails.Where(x => x.id_quoter_determination == quoter.id_quoter_determination).ToListAsync()).Select(x => x.Copy<QuoterDetailItem>()).ToList(),
            type_samples = (await _context.QuoterTypeSamples.Where(x => x.id_quoter_determination == quoter.id_quoter_determination).ToListAsync()).Select(x => x.Copy<QuoterTypeSampleItem>()).ToList()
        });
    }

    // Quotes whose sampling falls on the days from date1 to date2.
    public async Task<List<ItemDiary>> ListQuoter(string date1, string date2)
    {
        // Dates are parsed with the current culture, and to moves to the next midnight, so the
        // same date for both bounds covers that whole day.
        DateTime from = DateTime.Parse(date1), to = DateTime.Parse(date2).AddDays(1);
        return (await _context.QuoterDeterminations.Where(x => x.date_sampling >= from && x.date_sampling < to).OrderBy(x => x.date_sampling).ToListAsync()).Select(x => x.Copy<ItemDiary>()).ToList();
    }

    // Quotes made on the days from date_from to date_to (either may be left out), newest first.
    public async Task<List<ListQuoterMicViewModel>> ListMic(string date_from, string date_to)
    {
        // A missing bound becomes MinValue or MaxValue; only a given date_to gets the extra day,
        // since MaxValue.AddDays(1) would throw.
        DateTime from = date_from == null ? DateTime.MinValue : DateTime.Parse(date_from), to = date_to == null ? DateTime.MaxValue : DateTime.Parse(date_to).AddDays(1);
        // Ordered by id descending rather than by created_at.
        return (await _context.QuoterDeterminations.Where(x => x.created_at >= from && x.created_at < to).OrderByDescending(x => x.id_quoter_determination).ToListAsync()).Select(x => x.Copy<ListQuoterMicViewModel>()).ToList();
    }

    public async Task<DataSampling> DetailQuoter(string code)
    {
        var quoter = await Quote(x => x.code == code);
        // A quote with no sampling gets an empty Sampling, so the samples query below runs with
        // its default id.
        var sampling = await _context.Sampling.FirstOrDefaultAsync(x => x.id_quoter_determination == quoter.id_quoter_determination) ?? new Sampling();
        var samples = await _context.DetailSample.Where(x => x.id_mic_sampling == sampling.id_mic_sampling).ToListAsync();
        return quoter.Copy(sampling.Copy(new DataSampling { samples = samples.Select(x => x.Copy<ItemDetailSample>()).ToList() }));
    }

    // Writes the quote's sampling (the signature image to Storage/SamplingFirms) and its samples.
    public async Task<DataSampling> SaveQuoter(DataSampling model)
    {
        // The model's quote id is used only to find the quote, which must exist.
        var quoter = await Quote(x => x.id_quoter_determination == model.id_quoter_determination);
        // The quote's sampling is reused or, when none exists, a new one is added and tracked; its
        // id is assigned at the save below.
        var sampling = await _context.Sampling.FirstOrDefaultAsync(x => x.id_quoter_determination == quoter.id_quoter_determination)
            ?? _context.Add(new Sampling { id_quoter_determination = quoter.id_quoter_determination }).Entity;
        (sampling.id_mic_site, sampling.date, sampling.observations) = (model.id_mic_site, model.date, model.observations);
        // The file is written only when an image is sent, so saving without one keeps the earlier
        // file name.
        if (!string.IsNullOrEmpty(model.firm_image))
        {
            // A fresh GUID is added for each save, so the quote code plus the GUID gives a new
            // name every time.
            sampling.firm = $"{quoter.code}-{Guid.NewGuid():N}.png";
            // firm_image must be plain base64 or Convert.FromBase64String throws; the file is
            // written before the row is saved.
            await File.WriteAllBytesAsync(KernelStorage.PathFor("SamplingFirms", sampling.firm), Convert.FromBase64String(model.firm_image));
        }
        // This save gives a new sampling its id before the samples are tied to it.
        await _context.SaveChangesAsync();
        foreach (var sample in model.samples)
        {
            // Each sample is tied to this sampling whatever id it came with, then saved one by one
            // with its own SaveChanges.
            sample.id_mic_sampling = sampling.id_mic_sampling;
            await SaveIndividualSample(sample);
        }
        return await DetailQuoter(quoter.code);
    }

    // Adds the sample (id 0) or changes it.
    public async Task<ItemDetailSample> SaveIndividualSample(ItemDetailSample model)
    {
        if (!await _context.Sampling.AnyAsync(x => x.id_mic_sampling == model.id_mic_sampling)) throw new KernelNotFoundException("Sampling not found");
        DetailSample sample;
        // Id 0 adds a copy of the model; any other id loads that sample and copies the model onto
        // it.
        if (model.id_mic_detail_sample == 0) _context.Add(sample = model.Copy<DetailSample>());
        else model.Copy(sample = await _context.DetailSample.FindAsync(model.id_mic_detail_sample) ?? throw new KernelNotFoundException("Sample not found"));
        await _context.SaveChangesAsync();
        // Mapped from the entity, so a new sample comes back with its database id.
        return sample.Copy<ItemDetailSample>();
    }

    public async Task<RespItemDetailSample> GetDataDetailSample(int id_mic_detail_sample)
    {
        var sample = await _context.DetailSample.FindAsync(id_mic_detail_sample) ?? throw new KernelNotFoundException("Sample not found");
        // Each name has its own query and is null when the referenced row is missing; the code
        // comes through the sample's sampling and that sampling's quote.
        return sample.Copy(new RespItemDetailSample
        {
            code = await (from s in _context.Sampling join q in _context.QuoterDeterminations on s.id_quoter_determination equals q.id_quoter_determination
                          where s.id_mic_sampling == sample.id_mic_sampling select q.code).FirstOrDefaultAsync(),
            type_sample = await _context.TypeSamples.Where(x => x.id_mic_type_sample == sample.id_mic_type_sample).Select(x => x.name).FirstOrDefaultAsync(),
            site_area = await _context.SitesAreas.Where(x => x.id_mic_site_area == sample.id_mic_site_area).Select(x => x.name).FirstOrDefaultAsync(),
            thermometer = await _context.Thermometer.Where(x => x.id_thermometer == sample.id_thermometer).Select(x => x.name).FirstOrDefaultAsync()
        });
    }

    // Writes the quote as a PDF to Storage/Temp and returns its file name; with send_email its text and the PDF go to the quote's address.
    public async Task<string> CreatePdfQuoter(GetQuoterModel model)
    {
        // The quote is found by id first, throwing if unknown, then reloaded with its details by
        // code.
        var quoter = await FindQuoter((await Quote(x => x.id_quoter_determination == model.id_quoter)).code);
        // Checked before any file is written, so a missing address fails without producing a PDF.
        if (model.send_email && string.IsNullOrEmpty(quoter.email)) throw new KernelConflictException("The quote has no e-mail address");
        // IgnoreQueryFilters lets types that a global filter on TypeSamples would hide still show
        // their names.
        var types = await _context.TypeSamples.IgnoreQueryFilters().ToDictionaryAsync(x => x.id_mic_type_sample, x => x.name);
        // The first line is the PDF title and the rest is its body. A determination line reads
        // quantity, name, unit price and price × quantity, e.g. 2 x Name 150.00 300.00. N2 uses
        // the current culture's separators, and an unknown type id prints an empty name.
        var lines = new[] { $"Quote {quoter.code}   {quoter.created_at:yyyy-MM-dd}", $"Client: {quoter.name}", $"Sampling date: {quoter.date_sampling:yyyy-MM-dd}", "", "Determinations:" }
            .Concat(quoter.determinations.Select(x => $"{x.quantity} x {x.name}   {x.price:N2}   {x.price * x.quantity:N2}"))
            .Concat(new[] { "", "Sample types:" }).Concat(quoter.type_samples.Select(x => $"{x.quantity} x {types.GetValueOrDefault(x.id_mic_type_sample)}"))
            .Concat(new[] { "", $"Total: {quoter.total:N2}" }).ToList();
        var name = PdfLines.Save("Temp", quoter.code, lines[0], lines.Skip(1));
        // The e-mail body is the same lines joined by newlines, with the PDF attached from Temp
        // under the returned name.
        if (model.send_email) await _emailService.Send(quoter.email, $"Quote {quoter.code}", string.Join("\n", lines), KernelStorage.PathFor("Temp", name));
        return name;
    }

    /// <summary>
    /// Shared lookup: the first quote matching the predicate, or not found.
    /// </summary>
    private async Task<QuoterDeterminations> Quote(Expression<Func<QuoterDeterminations, bool>> where) =>
        await _context.QuoterDeterminations.FirstOrDefaultAsync(where) ?? throw new KernelNotFoundException("Quote not found");

    // Writes the quote with its determinations and sample types; the total is the sum of price × quantity.
    private async Task Save(QuoterDeterminations quoter, CreateQuoterModel model, int id_usuario)
    {
        // Ids are de-duplicated so the count compares distinct ids: types 3, 3, 5 give [3,5], and
        // if only type 3 is stored, 1 < 2 throws.
        var types = model.type_samples.Select(x => x.id_mic_type_sample).Distinct().ToList();
        if (await _context.TypeSamples.CountAsync(x => types.Contains(x.id_mic_type_sample)) < types.Count) throw new KernelNotFoundException("Sample type not found");
        // The saving user becomes the quote's user, on Update as well.
        quoter.id_user = id_usuario;
        // Total of price × quantity, e.g. 2 × 150 + 1 × 80 = 380.
        quoter.total = model.determinations.Sum(x => x.price * x.quantity);
        // Gives a new quote its id, and on Update commits the header and the removed details,
        // before the new rows use that id.
        await _context.SaveChangesAsync();
        // Each line is copied onto a new row carrying the quote id, and both sets are committed at
        // the next save.
        _context.AddRange(model.determinations.Select(x => x.Copy(new QuoterDeterDetails { id_quoter_determination = quoter.id_quoter_determination })));
        _context.AddRange(model.type_samples.Select(x => x.Copy(new QuoterTypeSamples { id_quoter_determination = quoter.id_quoter_determination })));
        await _context.SaveChangesAsync();
    }
}
