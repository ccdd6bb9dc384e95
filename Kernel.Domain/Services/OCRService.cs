/*
 * Pulls the fields of a voter card out of an uploaded image. prueba writes the upload to a temp
 * file with a fresh GUID name, runs the tesseract command on it with the text sent to stdout,
 * deletes the file and hands the text to Parse. Parse takes each field either from a line at a
 * fixed distance after a label or from a regular expression over the whole text; a field it cannot
 * find stays null.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Kernel.Domain.DTO.Configuration.OCR;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Reads the front of an INE voter card: Debian's tesseract turns the image into text, from which the
    /// fields are taken by their labels (NOMBRE, DOMICILIO, ...) and shapes (CURP, elector key, dates).
    /// </summary>
    public class OCRService : IOCRService
    {
        public async Task<OCRIneReturn> prueba(IFormFile rutaImagen)
        {
            if (rutaImagen == null || rutaImagen.Length == 0) throw new KernelConflictException("No image was sent");
            var path = KernelStorage.PathFor("Temp", $"ocr-{Guid.NewGuid():N}{Path.GetExtension(rutaImagen.FileName)}");
            using (var file = File.Create(path)) await rutaImagen.CopyToAsync(file);
            var info = new ProcessStartInfo("tesseract") { RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(path);
            info.ArgumentList.Add("stdout");
            using var process = Process.Start(info);
            // Both pipes are read while the process runs; waiting for exit first could stall once
            // a pipe's buffer filled.
            var (output, error) = (process.StandardOutput.ReadToEndAsync(), process.StandardError.ReadToEndAsync());
            await process.WaitForExitAsync();
            // The temp file is deleted before the exit code is checked, so a failed read also
            // removes it.
            File.Delete(path);
            if (process.ExitCode != 0) throw new KernelConflictException("The image could not be read: " + await error);
            return Parse(await output);
        }

        private static OCRIneReturn Parse(string text)
        {
            var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l != "").ToList();
            // Line finds the first line starting with label and returns the one after more lines
            // past it, so the three lines after NOMBRE give the paternal surname, the maternal
            // surname and then the name; it returns null if the label is missing or too few lines
            // follow.
            string Line(string label, int after) => lines.FindIndex(l => l.StartsWith(label)) is var i and >= 0 && i + after < lines.Count ? lines[i + after] : null;
            // Find returns the last group of the match, so a pattern with a capture group yields
            // only that part (the H or M after SEXO) and one without yields the whole match.
            string Find(string pattern) => Regex.Match(text, pattern) is { Success: true } m ? m.Groups[m.Groups.Count - 1].Value : null;
            return new OCRIneReturn
            {
                paternal_surname = Line("NOMBRE", 1), maternal_surname = Line("NOMBRE", 2), name = Line("NOMBRE", 3),
                address = string.Join(" ", lines.SkipWhile(l => !l.StartsWith("DOMICILIO")).Skip(1).TakeWhile(l => !Regex.IsMatch(l, "^(CLAVE|CURP|FECHA|SEXO|A.O|SECCI|VIGENCIA)"))),
                elector_key = Find(@"\b[A-Z]{6}\d{8}[HM]\d{3}\b"),
                curp = Find(@"\b[A-Z]{4}\d{6}[HM][A-Z]{5}[A-Z0-9]\d\b"),
                birthday = Find(@"\b\d{2}/\d{2}/\d{4}\b"),
                gender = Find(@"SEXO\s*([HM])\b"),
                validity = Find(@"VIGENCIA\s*(\d{4}\s*-\s*\d{4})")
            };
        }
    }
}
