/*
 * Pulls the full CFDI list from the configured source, filters it in memory to the requested
 * period and RFC, and upserts it by UUID. List and GetIndicators share Search, so both filter the
 * stored rows the same way. DatePeriod.Of turns the request's from and to dates into bounds f and
 * t. Every comparison uses >= f and < t, so the range is half-open in both the download and the
 * search.
 */
using System.Net.Http.Json;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Metadata;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// CFDI metadata (one row per UUID) fetched from the outside source at Metadata:Url with Metadata:Token,
    /// then searched and summed here.
    /// </summary>
    public class MetadataService : IDownloadMetadataService
    {
        /// <summary>
        /// A single static HttpClient is reused across all instances instead of one being created
        /// per call.
        /// </summary>
        private static readonly HttpClient Http = new();
        private readonly DbContextKernel _context;
        private readonly IConfiguration _config;

        public MetadataService(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        // Keeps the CFDIs the source lists that were issued in the period by or to the RFC: new UUIDs are added, known ones updated.
        public async Task<object> Conexion(MetadataViewModel model)
        {
            // The token is URL-escaped before being appended as the token query parameter to the
            // configured URL.
            var response = await Http.GetAsync($"{_config["Metadata:Url"]}?token={Uri.EscapeDataString(_config["Metadata:Token"])}");
            // A non-success status stops the sync before anything is read or saved, and the
            // numeric code goes into the message, e.g. 503.
            if (!response.IsSuccessStatusCode) throw new KernelConflictException($"The metadata source answered {(int)response.StatusCode}");
            var (f, t) = DatePeriod.Of(model.date_from, model.date_to);
            // The whole response is read and filtered in memory; a null or empty rfc keeps every
            // row in the period, otherwise a row stays when the RFC is its issuer or its receiver.
            var rows = (await response.Content.ReadFromJsonAsync<List<Kernel.Entities.Configuration.Metadata>>())
                .Where(m => m.date_issue >= f && m.date_issue < t && (string.IsNullOrEmpty(model.rfc) || m.rfc_issuer == model.rfc || m.rfc_receiver == model.rfc)).ToList();
            var uuids = rows.Select(x => x.uuid).ToList();
            // Stored rows with these UUIDs are loaded in one query, keyed by uuid for the loop
            // below.
            var known = await _context.Metadata.Where(x => uuids.Contains(x.uuid)).ToDictionaryAsync(x => x.uuid);
            foreach (var row in rows)
                if (known.TryGetValue(row.uuid, out var old)) { row.id_metadata = old.id_metadata; row.Copy(old); }
                else _context.Add(row);
            await _context.SaveChangesAsync();
            // added counts rows with no stored match: 10 rows of which 4 were stored give added 6,
            // updated 4.
            return new { added = rows.Count - known.Count, updated = known.Count };
        }

        /// <summary>
        /// Builds the shared query without running it. The period always applies, and each other
        /// filter is skipped when its parameter is null: RFC as issuer or receiver, type, status,
        /// and text found in the UUID or either party's name. Unlike the download, an empty rfc
        /// here still filters.
        /// </summary>
        private IQueryable<Kernel.Entities.Configuration.Metadata> Search(SearchMetadataViewModel m)
        {
            var (f, t) = DatePeriod.Of(m.date_from, m.date_to);
            return _context.Metadata.Where(x => x.date_issue >= f && x.date_issue < t && (m.rfc == null || x.rfc_issuer == m.rfc || x.rfc_receiver == m.rfc) && (m.type == null || x.type == m.type)
                && (m.status == null || x.status == m.status) && (m.search == null || x.uuid.Contains(m.search) || x.name_issuer.Contains(m.search) || x.name_receiver.Contains(m.search)));
        }

        public async Task<PageResult<ListMetadataViewModel>> List(SearchMetadataViewModel model, IPaginationUtility pagination)
        {
            // Newest issue date first, then paged.
            var page = await Search(model).OrderByDescending(x => x.date_issue).ToPageResult(pagination);
            // The paging fields are copied onto a new result whose data is then replaced with the
            // projected rows.
            var result = page.Copy(new PageResult<ListMetadataViewModel>());
            result.data = page.data.Select(x => x.Copy<ListMetadataViewModel>()).ToList();
            return result;
        }

        public async Task<IndicatorsViewModel> GetIndicators(SearchMetadataViewModel model)
        {
            // Only status and amount are fetched; counting and summing happen in memory. Example:
            // active amounts 100 and 50 and one cancelled 30 give total 3, amount_active 150,
            // amount_cancelled 30.
            var rows = await Search(model).Select(x => new { x.status, x.amount }).ToListAsync();
            return new IndicatorsViewModel { total = rows.Count, active = rows.Count(x => x.status), cancelled = rows.Count(x => !x.status),
                amount_active = rows.Where(x => x.status).Sum(x => x.amount), amount_cancelled = rows.Where(x => !x.status).Sum(x => x.amount) };
        }
    }
}
