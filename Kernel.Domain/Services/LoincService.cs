/*
 * Searches LOINC codes together with their Spanish names and map targets, and draws every code as
 * a Code 39 barcode on a PDF sheet. The barcode writer looks up each character's pattern in the
 * parallel Code39Chars and Code39 tables. The patterns are drawn on a grid of 3 columns by 10
 * rows, 30 to a page.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Loincs;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Kernel.Domain.Services;

public class LoincService : ILoincService
{
    private readonly DbContextKernel _context;

    public LoincService(DbContextKernel context)
    {
        _context = context;
    }

    // Code 39 bar and space widths (1 = wide) of the characters LOINC codes use, and of the start/stop mark *.
    private const string Code39Chars = "0123456789-*";
    private static readonly string[] Code39 = { "000110100", "100100001", "001100001", "101100000", "000110001", "100110000", "001110000", "000100101", "100100100", "001100100", "010000101", "010010100" };

    // Matches the code, the English or the Spanish name, ignoring case; first 50.
    public Task<List<LoincViewModel>> Search(string query) =>
        (from l in _context.Loinc
         join e in _context.LoincEs on l.loinc_num equals e.loinc_num into es
         from e in es.DefaultIfEmpty()
         join m in _context.Mapto on l.loinc_num equals m.loinc into ms
         from m in ms.DefaultIfEmpty()
         where EF.Functions.Like(l.loinc_num, $"%{query}%") || EF.Functions.Like(l.long_common_name, $"%{query}%") || EF.Functions.Like(e.long_common_name, $"%{query}%")
         orderby l.loinc_num
         select new LoincViewModel { loinc_num = l.loinc_num, long_common_name = l.long_common_name, long_common_name_es = e.long_common_name, map_to = m.map_to }).Take(50).ToListAsync();

    /// <summary>
    /// Writes a PDF sheet of Code 39 barcodes, one for each LOINC code, to Storage/Temp and returns its file name.
    /// </summary>
    public string CodigoBarras()
    {
        var codes = _context.Loinc.OrderBy(x => x.loinc_num).Select(x => x.loinc_num).ToList();
        if (codes.Count == 0) throw new KernelNotFoundException("There are no LOINC codes");
        var document = new PdfDocument();
        var font = new XFont("DejaVu Sans", 8);
        XGraphics page = null;
        for (var i = 0; i < codes.Count; i++)
        {
            // A new page starts every 30 codes; for example, the 31st code (i = 30) opens the
            // second page.
            if (i % 30 == 0) page = XGraphics.FromPdfPage(document.AddPage());
            // Columns are 180 points apart and rows 78 apart. For example, i = 31 gives column 1
            // (left 220) and row 10 % 10 = 0 (y 40).
            double left = 40 + i % 3 * 180, x = left, y = 40 + i / 3 % 10 * 78;
            // Each code is wrapped in the * start/stop mark. Any character missing from
            // Code39Chars gives IndexOf -1, and the array lookup then throws.
            foreach (var bars in $"*{codes[i]}*".Select(c => Code39[Code39Chars.IndexOf(c)]))
            {
                for (var k = 0; k < 9; k++)
                {
                    var width = bars[k] == '1' ? 2.4 : 0.8;
                    // Even positions are bars and odd ones are spaces, so only even positions are
                    // drawn, while x advances for both.
                    if (k % 2 == 0) page.DrawRectangle(XBrushes.Black, x, y, width, 40);
                    x += width;
                }
                // This adds a narrow gap between characters.
                x += 0.8;
            }
            // The readable code is printed 12 points below the 40-point-tall bars.
            page.DrawString(codes[i], font, XBrushes.Black, left, y + 52);
        }
        var name = $"loinc-{Guid.NewGuid():N}.pdf";
        document.Save(KernelStorage.PathFor("Temp", name));
        return name;
    }
}
