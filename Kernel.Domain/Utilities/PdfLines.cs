
namespace Kernel.Domain.Utilities
{
    /// <summary>Writes a PDF of a title and lines of text to Storage/ and returns its file name.</summary>
    public static class PdfLines
    {
        public static string Save(string folder, string prefix, string title, IEnumerable<string> lines) =>
            lines.Aggregate(new PdfSheet().Line(title, true).Line(""), (sheet, line) => sheet.Line(line)).Save(folder, $"{prefix}-{Guid.NewGuid():N}.pdf");
    }

    public static class DatePeriod
    {
        /// <summary>Start and end (exclusive) of a period of yyyy-MM-dd dates; either may be left blank.</summary>
        public static (DateTime from, DateTime to) Of(string from, string to) =>
            (DateTime.TryParse(from, out var f) ? f : DateTime.MinValue, DateTime.TryParse(to, out var t) ? t.AddDays(1) : DateTime.MaxValue);
    }
}
