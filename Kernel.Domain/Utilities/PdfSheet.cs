using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Kernel.Domain.Utilities;

/// <summary>
/// A PDF of text lines drawn top-down with PdfSharpCore, going on to a new page when one is full.
/// Pages are A4 unless a size in points is given; Save writes it under Storage/.
/// </summary>
public class PdfSheet
{
    private readonly PdfDocument _document = new();
    private readonly double _width, _height, _size, _margin;
    private XGraphics _page;
    private double _y;

    public PdfSheet(double width = 595, double height = 842, double size = 10)
    {
        _width = width;
        _height = height;
        _size = size;
        _margin = Math.Min(36, width / 12);
    }

    public PdfSheet Page()
    {
        var page = _document.AddPage();
        page.Width = XUnit.FromPoint(_width);
        page.Height = XUnit.FromPoint(_height);
        _page = XGraphics.FromPdfPage(page);
        _y = _margin + _size;
        return this;
    }

    public PdfSheet Line(string text, bool bold = false, double indent = 0)
    {
        if (_page == null || _y > _height - _margin) Page();
        _page.DrawString(text ?? "", new XFont("DejaVu Sans", _size, bold ? XFontStyle.Bold : XFontStyle.Regular), XBrushes.Black, _margin + indent, _y);
        _y += _size * 1.5;
        return this;
    }

    public PdfSheet Image(string path, double height = 48)
    {
        if (_page == null) Page();
        using var image = XImage.FromFile(path);
        _page.DrawImage(image, _margin, _y - _size, height * image.PixelWidth / image.PixelHeight, height);
        _y += height;
        return this;
    }

    public string Save(string folder, string name)
    {
        if (_page == null) Page();
        _document.Save(KernelStorage.PathFor(folder, name));
        return name;
    }
}
