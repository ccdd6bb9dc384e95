/*
 * Builds CFDI invoices from work orders, has a billing service stamp and cancel them, and renders
 * invoices as PDF and e-mail text. Work orders not on an invoice in force are found through a
 * subquery. Lines turns a query of orders into priced, taxed lines, and previews, totals and
 * stamped invoices all share that result. Creating an invoice checks the orders and loads its
 * catalogue rows and branch series, then builds the XML and stamps it; only after that does it
 * save the header, the details and the next folio. Cancelling marks the invoice, which puts its
 * work orders back among the pending ones.
 */
using System.Globalization;
using System.Net.Http.Json;
using System.Text;
using System.Xml.Linq;
using Kernel.Data;
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Invoices;
using Kernel.Domain.DTO.Configuration.PreInvoice;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// CFDIs made from work orders: a line for each priced exam and profile at its price less the order's discount on it,
    /// taxed at Billing:TaxRate. The billing service at Billing:Url stamps and cancels them; the stamped XML and the PDFs are kept in Storage/Invoices.
    /// A work order is invoiced while it has a line on an invoice that is not cancelled.
    /// </summary>
    public class InvoiceService : IInvoicesService
    {
        /// <summary>
        /// A single HttpClient is shared by every instance and used for both the stamp and the
        /// cancel calls.
        /// </summary>
        private static readonly HttpClient Http = new();
        private readonly DbContextKernel _context;
        private readonly IConfiguration _config;
        private readonly IEmailService _emailService;

        public InvoiceService(DbContextKernel context, IConfiguration config, IEmailService emailService)
        {
            _context = context;
            _config = config;
            _emailService = emailService;
        }

        /// <summary>
        /// This is kept as a query rather than a list, so callers embed it as a subquery and the
        /// database evaluates it.
        /// </summary>
        private IQueryable<int> Invoiced =>
            from d in _context.InvoiceDetails join i in _context.Invoices on d.id_invoice equals i.id_invoice where i.cancelled_at == null select d.id_work_order;

        private IQueryable<WorkOrder> Pending
        {
            // These are orders with no line on an invoice in force: those never invoiced and those
            // whose invoices were all cancelled.
            get { var invoiced = Invoiced; return _context.WorkOrder.Where(w => !invoiced.Contains(w.id_work_order)); }
        }

        private async Task<List<ListDetailWorkOrder>> Lines(IQueryable<WorkOrder> orders, string coin)
        {
            // The rate is parsed with the invariant culture, so a value such as 0.16 reads the
            // same under any server locale; a missing or malformed setting makes Parse throw.
            var rate = decimal.Parse(_config["Billing:TaxRate"], CultureInfo.InvariantCulture);
            // Each exam line is its price less the sum of the discounts tied to that work order
            // exam; for example, 500 with discounts of 50 and 25 gives 425.
            var exams = await (from w in orders join e in _context.WorkOrderExam on w.id_work_order equals e.id_work_order join x in _context.Exams on e.id_exam equals x.id_exam
                               select new ListDetailWorkOrder { id_work_order = w.id_work_order, nim = w.nim, id_exam = e.id_exam, description = x.name,
                                   price = e.price - _context.WorkOrderDiscount.Where(d => d.id_work_order_exam == e.id_work_order_exam).Sum(d => d.amount) }).ToListAsync();
            // Profile names are read past global query filters, so a profile hidden by one still
            // names its line.
            var profiles = await (from w in orders join p in _context.WorkOrderProfile on w.id_work_order equals p.id_work_order
                                  select new ListDetailWorkOrder { id_work_order = w.id_work_order, nim = w.nim, id_profile = p.id_profile, description = _context.Profiles.IgnoreQueryFilters().Where(x => x.id_profile == p.id_profile).Select(x => x.name).FirstOrDefault(),
                                      price = p.price - _context.WorkOrderDiscount.Where(d => d.id_work_order_profile == p.id_work_order_profile).Sum(d => d.amount) }).ToListAsync();
            // Items discounted to 0 or below get no line. OrderBy is stable, so within one order
            // the exam lines stay ahead of the profile lines.
            var lines = exams.Concat(profiles).Where(l => l.price > 0).OrderBy(l => l.id_work_order).ToList();
            // Tax is rounded per line to cents, for example 100.55 at 0.16 gives 16.088, which
            // becomes 16.09. Invoice taxes are sums of these rounded values.
            lines.ForEach(l => (l.tax, l.coin) = (Math.Round(l.price * rate, 2), coin));
            return lines;
        }

        private async Task<List<WorkOrderGeneralPub>> Totals(IQueryable<WorkOrder> orders)
        {
            // Totals need no coin, so the lines carry null.
            var lines = await Lines(orders, null);
            return (await orders.OrderBy(w => w.id_work_order).ToListAsync()).Select(w =>
            {
                // An order without positive lines still appears, with zero totals. For example,
                // lines of 100 and 50 at 0.16 give a subtotal of 150, tax of 24 and a total of
                // 174.
                var mine = lines.Where(l => l.id_work_order == w.id_work_order).ToList();
                return new WorkOrderGeneralPub { id_work_order = w.id_work_order, nim = w.nim, created_at = w.created_at, subtotal = mine.Sum(l => l.price), tax = mine.Sum(l => l.tax), total = mine.Sum(l => l.price + l.tax) };
            }).ToList();
        }

        /// <summary>
        /// A null filter matches every pending order. The conversion to a list of ListWorkOrders
        /// relies on WorkOrderGeneralPub being a ListWorkOrders.
        /// </summary>
        public async Task<List<ListWorkOrders>> FilterWorkOrders(int? id_patient, int? id_company) =>
            (await Totals(Pending.Where(w => (id_patient == null || w.id_patient == id_patient) && (id_company == null || w.id_company == id_company)))).ToList<ListWorkOrders>();

        // type_invoice C: the company's work orders of the period not yet invoiced; otherwise the one work order.
        public async Task<List<ListDetailWorkOrder>> GetDetailWorkOrder(int id_work_order, string type_invoice, int id_coin, bool type_person, string dateFrom, string dateTo, int id_company)
        {
            // An unknown coin fails before any order is read; the coin's code is set on each line.
            var coin = await _context.Coins.FindAsync(id_coin) ?? throw new KernelNotFoundException("Coin not found");
            var (from, to) = DatePeriod.Of(dateFrom, dateTo);
            // Only the company path skips invoiced orders and filters by created_at >= from and <
            // to. The single-order path reads the order whether it is invoiced or not.
            return await Lines(type_invoice == "C" ? Pending.Where(w => w.id_company == id_company && w.created_at >= from && w.created_at < to)
                : _context.WorkOrder.Where(w => w.id_work_order == id_work_order), coin.code);
        }

        // Work orders of no company, not yet invoiced, of the period, branch (0: all) and pay method.
        public async Task<List<WorkOrderGeneralPub>> GetDetailWorkOrderGeneralPub(string codePeriodicity, string codeMonth, string dateFrom, string dateTo, int branch, int? id_pay_method)
        {
            // The periodicity and month codes are only checked to exist; they do not filter the
            // orders.
            if (!await _context.CfdiPeriodicity.AnyAsync(x => x.code == codePeriodicity) || !await _context.CfdiMonths.AnyAsync(x => x.code == codeMonth))
                throw new KernelNotFoundException("Unknown periodicity or month");
            var (from, to) = DatePeriod.Of(dateFrom, dateTo);
            // With a pay method given, an order qualifies when any one of its payments used that
            // method, so an order paid several ways counts under each of them.
            return await Totals(Pending.Where(w => w.id_company == null && w.created_at >= from && w.created_at < to && (branch == 0 || w.id_branch == branch)
                && (id_pay_method == null || _context.WorkOrderPayments.Any(p => p.id_work_order == w.id_work_order && p.id_pay_method == id_pay_method))));
        }

        /// <summary>
        /// A null query becomes an empty string, which Contains matches for every row, giving the
        /// 50 newest work orders by id.
        /// </summary>
        public Task<List<ListFilterWorkOrders>> GetFilterWorkOrders(string query) =>
            (from w in _context.WorkOrder join p in _context.Patients on w.id_patient equals p.id_patient
             where w.nim.Contains(query ?? "") || p.name.Contains(query ?? "")
             orderby w.id_work_order descending
             select new ListFilterWorkOrders { id_work_order = w.id_work_order, nim = w.nim, created_at = w.created_at, id_patient = w.id_patient, patient = p.name, id_company = w.id_company }).Take(50).ToListAsync();

        /// <summary>
        /// type_invoice is always compared, while the other filters are skipped when null. Mapping
        /// to ListInvoices happens in memory after loading.
        /// </summary>
        public async Task<List<ListInvoices>> FilterInvoices(string type_invoice, int? id_company, int? id_patient, bool? is_general_pubic) =>
            (await _context.Invoices.Where(i => i.type_invoice == type_invoice && (id_company == null || i.id_company == id_company) && (id_patient == null || i.id_patient == id_patient)
                && (is_general_pubic == null || i.is_general_public == is_general_pubic)).OrderByDescending(i => i.id_invoice).ToListAsync()).Select(i => i.Copy<ListInvoices>()).ToList();

        public async Task<ListFilterInvoices> GetDetailInvoice(int id_invoice) => (await GetInvoiceById(id_invoice, true)).Copy<ListFilterInvoices>();

        public async Task<PageResult<ListInvoicesViewModel>> GetListInvoices(IPaginationUtility pagination, int? id_branch, string search, string serie, string folio, string rfc, string typeDocument, string typePayMethod, string dateIni, string dateEnd)
        {
            // Only invoices with created_at >= first and < end are returned. Each other filter is
            // skipped when null, and search matches the business name or the UUID by substring.
            var (first, end) = DatePeriod.Of(dateIni, dateEnd);
            // Inner joins drop an invoice whose document type or pay method row is missing. Pay
            // methods are read past global query filters.
            var page = await (from i in _context.Invoices
                              join t in _context.TypeDocument on i.id_type_document equals t.id_type_document
                              join p in _context.PayMethod.IgnoreQueryFilters() on i.id_pay_method equals p.id_pay_method
                              where (id_branch == null || i.id_branch == id_branch) && (search == null || i.business_name.Contains(search) || i.uuid.Contains(search))
                                  && (serie == null || i.serie == serie) && (folio == null || i.folio == folio) && (rfc == null || i.rfc == rfc) && (typeDocument == null || t.code == typeDocument)
                                  && (typePayMethod == null || i.payment_method == typePayMethod) && i.created_at >= first && i.created_at < end
                              orderby i.id_invoice descending
                              select new { i, names = new { type_document = t.name, pay_method = p.name } }).ToPageResult(pagination);
            // Paging metadata comes from page, and data is rebuilt with the joined names copied
            // over each invoice's fields.
            var result = page.Copy(new PageResult<ListInvoicesViewModel>());
            result.data = page.data.Select(x => x.names.Copy(x.i.Copy<ListInvoicesViewModel>())).ToList();
            return result;
        }

        public async Task<InvoiceHeaderViewModel> GetInvoiceById(int id_invoice, bool details)
        {
            // An unknown id throws before any detail is read.
            var header = (await _context.Invoices.FindAsync(id_invoice) ?? throw new KernelNotFoundException("Invoice not found")).Copy<InvoiceHeaderViewModel>();
            if (details)
                header.details = (await (from d in _context.InvoiceDetails join w in _context.WorkOrder on d.id_work_order equals w.id_work_order
                                         where d.id_invoice == id_invoice orderby d.id_invoice_detail select new { d, line = new { w.nim } }).ToListAsync())
                    .Select(x => x.line.Copy(x.d.Copy<ListDetailWorkOrder>())).ToList();
            return header;
        }

        public async Task<object> CreateOrUpdateInvoice(CreateViewModel model, bool is_preview)
        {
            // The orders stay a query, so both the invoiced check and Lines run against it in the
            // database.
            var orders = _context.WorkOrder.Where(w => model.work_orders.Contains(w.id_work_order));
            var invoiced = Invoiced;
            // A single already-invoiced order rejects the whole request, previews included.
            if (await orders.AnyAsync(w => invoiced.Contains(w.id_work_order))) throw new KernelConflictException("A work order is already invoiced");
            var document = await _context.TypeDocument.FindAsync(model.id_type_document) ?? throw new KernelNotFoundException("Document type not found");
            var coin = await _context.Coins.FindAsync(model.id_coin) ?? throw new KernelNotFoundException("Coin not found");
            var use = await _context.UseCfdi.FindAsync(model.id_use_cfdi) ?? throw new KernelNotFoundException("CFDI use not found");
            var branch = await _context.Branch.FindAsync(model.id_branch) ?? throw new KernelNotFoundException("Branch not found");
            // Only a series whose status is true for this branch and document type is used; if
            // there are several, the first row the database returns is taken.
            var setting = await _context.InvoiceSettings.FirstOrDefaultAsync(s => s.id_branch == model.id_branch && s.id_type_document == model.id_type_document && s.status)
                ?? throw new KernelNotFoundException("The branch has no series in use for this document type");
            var lines = await Lines(orders, coin.code);
            // Orders that are not found, or that have no positive line, yield no lines and stop
            // here.
            if (lines.Count == 0) throw new KernelNotFoundException("The work orders have nothing to invoice");
            // The header comes from the model plus the series, the current folio, the date and the
            // sums. For example, lines of 425 and 150 with taxes of 68 and 24 give a subtotal of
            // 575, tax of 92 and a total of 667.
            var invoice = model.Copy(new Invoices { serie = setting.serie, folio = setting.folio.ToString(), created_at = DateTime.Now, subtotal = lines.Sum(l => l.price), tax = lines.Sum(l => l.tax) });
            invoice.total = invoice.subtotal + invoice.tax;
            // A preview returns before the billing call and before any save, so it uses no folio
            // and stores nothing.
            if (is_preview)
            {
                var preview = invoice.Copy<InvoiceHeaderViewModel>();
                preview.details = lines;
                return preview;
            }

            // Stamping happens before any save, so a refusal throws with the service's message and
            // leaves both the database and the folio untouched.
            var response = await Http.PostAsync(_config["Billing:Url"] + "/stamp", new StringContent(Cfdi(invoice, lines, document.code, coin.code, use.code, branch.cp, model).ToString(), Encoding.UTF8, "application/xml"));
            if (!response.IsSuccessStatusCode) throw new KernelConflictException("The billing service refused the CFDI: " + await response.Content.ReadAsStringAsync());
            var stamp = await response.Content.ReadFromJsonAsync<StampResult>();
            (invoice.uuid, invoice.stamp_date, invoice.xml) = (stamp.uuid, stamp.stamp_date, stamp.uuid + ".xml");
            await File.WriteAllTextAsync(KernelStorage.PathFor("Invoices", invoice.xml), stamp.xml);
            // The folio advances only after a successful stamp and is saved in the same
            // SaveChanges as the invoice.
            setting.folio++;
            _context.Add(invoice);
            // Saving the header first gives it its generated id_invoice, which every detail line
            // then carries.
            await _context.SaveChangesAsync();
            _context.AddRange(lines.Select(l => l.Copy(new InvoiceDetails { id_invoice = invoice.id_invoice })));
            await _context.SaveChangesAsync();
            // The invoice is reloaded so the caller gets the saved header with its details and
            // NIMs.
            return await GetInvoiceById(invoice.id_invoice, true);
        }

        private XElement Cfdi(Invoices invoice, List<ListDetailWorkOrder> lines, string document, string coin, string use, int cp, CreateViewModel model)
        {
            XNamespace cfdi = "http://www.sat.gob.mx/cfd/4";
            // A returns null for a null value, and LINQ to XML skips null content, so a missing
            // field leaves its attribute out.
            static XAttribute A(string name, object value) => value == null ? null : new XAttribute(name, value);
            // Amounts are written with two decimals and a dot, for example 425 becomes 425.00.
            static string N(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);
            // Fecha uses the sortable s format of the local creation time, without an offset.
            return new XElement(cfdi + "Comprobante", new XAttribute(XNamespace.Xmlns + "cfdi", cfdi), A("Version", "4.0"), A("Serie", invoice.serie), A("Folio", invoice.folio),
                A("Fecha", invoice.created_at.ToString("s")), A("SubTotal", N(invoice.subtotal)), A("Moneda", coin), A("Total", N(invoice.total)), A("TipoDeComprobante", document),
                A("MetodoPago", invoice.payment_method), A("LugarExpedicion", cp),
                invoice.is_general_public ? new XElement(cfdi + "InformacionGlobal", A("Periodicidad", model.code_periodicity), A("Meses", model.code_month), A("Año", invoice.created_at.Year)) : null,
                new XElement(cfdi + "Emisor", A("Rfc", _config["Billing:Rfc"]), A("Nombre", _config["Billing:Name"]), A("RegimenFiscal", _config["Billing:TaxRegime"])),
                new XElement(cfdi + "Receptor", A("Rfc", invoice.rfc), A("Nombre", invoice.business_name), A("DomicilioFiscalReceptor", invoice.zip_code), A("RegimenFiscalReceptor", invoice.tax_regime), A("UsoCFDI", use)),
                new XElement(cfdi + "Conceptos", lines.Select(l => new XElement(cfdi + "Concepto", A("Cantidad", 1), A("Descripcion", l.description), A("ValorUnitario", N(l.price)), A("Importe", N(l.price)),
                    new XElement(cfdi + "Impuestos", new XElement(cfdi + "Traslados", new XElement(cfdi + "Traslado", A("Base", N(l.price)), A("Impuesto", "002"), A("Importe", N(l.tax)))))))),
                new XElement(cfdi + "Impuestos", A("TotalImpuestosTrasladados", N(invoice.tax))));
        }

        public async Task CreateCancellationCfdi(List<CreateCancellationModel> model, int id_user)
        {
            // Each cancellation is saved on its own, so if a later one fails, the earlier ones
            // stay cancelled.
            foreach (var c in model)
            {
                var invoice = await _context.Invoices.FindAsync(c.id_invoice) ?? throw new KernelNotFoundException("Invoice not found");
                // Only invoices that were stamped and are not yet cancelled can be cancelled.
                if (invoice.uuid == null || invoice.cancelled_at != null) throw new KernelConflictException($"Invoice {c.id_invoice} is not a CFDI in force");
                var response = await Http.PostAsJsonAsync(_config["Billing:Url"] + "/cancel", new { invoice.uuid, c.motive, c.uuid_replacement });
                if (!response.IsSuccessStatusCode) throw new KernelConflictException($"The billing service refused to cancel {invoice.uuid}");
                (invoice.cancelled_at, invoice.cancellation_motive, invoice.id_user_cancel) = (DateTime.Now, c.motive, id_user);
                await _context.SaveChangesAsync();
            }
        }

        // The invoice with that UUID or, with none, the invoice in force of the work order.
        private async Task<Invoices> Find(string uuid, int id_work_order) =>
            await (string.IsNullOrEmpty(uuid) || uuid == "0"
                ? _context.Invoices.Where(i => i.cancelled_at == null && _context.InvoiceDetails.Any(d => d.id_invoice == i.id_invoice && d.id_work_order == id_work_order))
                : _context.Invoices.Where(i => i.uuid == uuid)).FirstOrDefaultAsync() ?? throw new KernelNotFoundException("Invoice not found");

        /// <summary>
        /// This is the shared text of the PDFs and the e-mail: header lines, a blank line, one line
        /// per detail, then the totals and a cancellation line that stays blank while the invoice
        /// is in force.
        /// </summary>
        private static IEnumerable<string> Body(InvoiceHeaderViewModel i) =>
            new[] { $"UUID: {i.uuid}", $"Stamped: {i.stamp_date:yyyy-MM-dd HH:mm}", $"Receiver: {i.rfc} {i.business_name}", $"Tax regime {i.tax_regime}, zip code {i.zip_code}, payment {i.payment_method}", "" }
                .Concat(i.details.Select(d => $"{d.nim}   {d.description}   {d.price:0.00}   tax {d.tax:0.00}"))
                .Concat(new[] { "", $"Subtotal {i.subtotal:0.00}   Tax {i.tax:0.00}   Total {i.total:0.00}", i.cancelled_at == null ? "" : $"CANCELLED {i.cancelled_at:yyyy-MM-dd} (motive {i.cancellation_motive})" });

        public async Task<string> getpdfinvoice(string uuid, int id_work_order)
        {
            var invoice = await GetInvoiceById((await Find(uuid, id_work_order)).id_invoice, true);
            // The body is the same as in CreateInvoiceDocument; only the arguments given to
            // PdfLines.Save differ.
            return PdfLines.Save("Invoices", "cfdi", $"CFDI {invoice.serie}-{invoice.folio}", Body(invoice));
        }

        public async Task<string> GetXmlByInvoice(int id_invoice) =>
            (await _context.Invoices.FindAsync(id_invoice))?.xml ?? throw new KernelNotFoundException("The invoice has no stamped XML");

        public async Task<string> CreateInvoiceDocument(int id_invoice)
        {
            var invoice = await GetInvoiceById(id_invoice, true);
            // The invoice is looked up by id directly, unlike the UUID or work-order lookup of
            // getpdfinvoice.
            return PdfLines.Save("Invoices", "preinvoice", $"Pre-invoice {invoice.serie}-{invoice.folio}", Body(invoice));
        }

        // The work orders behind the invoice: each with its patient, date, tests and total.
        public async Task<string> CreateInvoiceSupport(int id_invoice)
        {
            var invoice = await GetInvoiceById(id_invoice, true);
            // Each work order is listed once, though it may have several lines.
            var ids = invoice.details.Select(d => d.id_work_order).Distinct().ToList();
            var orders = await (from w in _context.WorkOrder join p in _context.Patients on w.id_patient equals p.id_patient where ids.Contains(w.id_work_order)
                                orderby w.id_work_order select new { w.id_work_order, w.nim, w.created_at, p.name }).ToListAsync();
            return PdfLines.Save("Invoices", "support", $"Support of invoice {invoice.serie}-{invoice.folio}", orders.SelectMany(w =>
            {
                var lines = invoice.details.Where(d => d.id_work_order == w.id_work_order).ToList();
                // Amounts here include tax; for example, lines of 425 + 68 and 150 + 24 print as
                // 493.00 and 174.00, with a work order total of 667.00.
                return new[] { $"{w.nim}   {w.name}   {w.created_at:yyyy-MM-dd}" }.Concat(lines.Select(d => $"      {d.description}   {d.price + d.tax:0.00}"))
                    .Append($"      Work order total {lines.Sum(d => d.price + d.tax):0.00}");
            }));
        }

        public async Task SendInvoiceEmail(string uuid, int id_work_order)
        {
            var invoice = await GetInvoiceById((await Find(uuid, id_work_order)).id_invoice, true);
            // The address is checked before sending, so an invoice without one fails as a
            // conflict.
            if (string.IsNullOrEmpty(invoice.email)) throw new KernelConflictException("The invoice has no e-mail address");
            // The body lines are joined with newlines and sent as plain text.
            await _emailService.Send(invoice.email, $"CFDI {invoice.serie}-{invoice.folio}", string.Join("\n", Body(invoice)));
        }
    }
}
