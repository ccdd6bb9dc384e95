using Kernel.Entities.Configuration;

namespace ExamsSync.Writer.Models
{
    /// <summary>
    /// Pairs one instrument code with one analyte it measures; both references may be null until
    /// assigned.
    /// </summary>
    public class AppCodeAnalito
    {
        public Kernel.Entities.Configuration.AppCode appCode { get; set; }
        public Kernel.Entities.Configuration.Analyte analyte { get; set; }
    }
}
