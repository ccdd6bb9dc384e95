using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Kernel.Domain.Utilities
{
    public static class PdfLinesUtility
    {
        /// <summary>
        /// Writes the lines to a PDF of pages of the given size (points) under Storage/Temp and returns its file name;
        /// a null line starts a new page, as does a full page.
        /// </summary>
        public static string WritePdf(string prefix, IEnumerable<string> lines, double width = 595, double height = 842, double size = 9)
        {
            var document = new PdfDocument();
            var font = new XFont("DejaVu Sans", size);
            XGraphics page = null;
            double y = height;
            foreach (var line in lines)
            {
                if (page == null || line == null || y + size > height - 5)
                {
                    var p = document.AddPage();
                    p.Width = width;
                    p.Height = height;
                    page = XGraphics.FromPdfPage(p);
                    y = size + 6;
                    if (line == null) continue;
                }
                page.DrawString(line, font, XBrushes.Black, 8, y);
                y += size * 1.3;
            }
            if (document.PageCount == 0) document.AddPage();
            var name = $"{prefix}-{Guid.NewGuid():N}.pdf";
            document.Save(KernelStorage.PathFor("Temp", name));
            return name;
        }
    }
}
