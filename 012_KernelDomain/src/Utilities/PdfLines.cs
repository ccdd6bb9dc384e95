using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Kernel.Domain.Utilities
{
    /// <summary>Writes a PDF of a title and lines of text, 50 lines a page, to Storage/ and returns its file name.</summary>
    public static class PdfLines
    {
        public static string Save(string folder, string prefix, string title, IEnumerable<string> lines)
        {
            var document = new PdfDocument();
            XGraphics page = null;
            var y = 0;
            foreach (var (line, i) in new[] { title, "" }.Concat(lines).Select((l, i) => (l, i)))
            {
                if (i % 50 == 0) { page = XGraphics.FromPdfPage(document.AddPage()); y = 40; }
                page.DrawString(line ?? "", new XFont("DejaVu Sans", i == 0 ? 14 : 9), XBrushes.Black, 40, y += 14);
            }
            var name = $"{prefix}-{Guid.NewGuid():N}.pdf";
            document.Save(KernelStorage.PathFor(folder, name));
            return name;
        }
    }

    public static class DatePeriod
    {
        /// <summary>Start and end (exclusive) of a period of yyyy-MM-dd dates; either may be left blank.</summary>
        public static (DateTime from, DateTime to) Of(string from, string to) =>
            (DateTime.TryParse(from, out var f) ? f : DateTime.MinValue, DateTime.TryParse(to, out var t) ? t.AddDays(1) : DateTime.MaxValue);
    }
}
