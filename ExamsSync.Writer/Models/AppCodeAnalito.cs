/*
 * Mutable holder pairing one AppCode with one Analyte; both start null.
 */
using Kernel.Entities.Configuration;

namespace ExamsSync.Writer.Models
{
    public class AppCodeAnalito
    {
        public AppCode appCode { get; set; }
        public Analyte analyte { get; set; }
    }
}
