using Kernel.Domain.Exceptions;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Utilities;

public static class CsvRows
{
    /// <summary>
    /// The non-blank lines after the header of an uploaded CSV, split on commas and trimmed, with their line numbers;
    /// a missing file or a line with fewer than the given columns is a KernelConflictException.
    /// </summary>
    public static async Task<List<(string[] f, int line)>> Read(IFormFile file, int columns)
    {
        if (file == null) throw new KernelConflictException("A CSV file is required");
        using var reader = new StreamReader(file.OpenReadStream());
        var rows = (await reader.ReadToEndAsync()).Split('\n').Select((l, i) => (f: l.Split(',').Select(x => x.Trim()).ToArray(), line: i + 1))
            .Skip(1).Where(r => r.f.Any(x => x != "")).ToList();
        var bad = rows.FirstOrDefault(r => r.f.Length < columns);
        if (bad.f != null) throw new KernelConflictException($"Line {bad.line}: {columns} columns expected");
        return rows;
    }
}
