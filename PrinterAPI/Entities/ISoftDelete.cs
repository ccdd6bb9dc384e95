using System;

namespace PrinterAPI.Entities
{
    /// <summary>
    /// Interfaz para aplicar soft delete
    /// </summary>
    public interface ISoftDelete
    {
        /// <summary>
        /// Nullable, unlike the other timestamps; null means no deletion time recorded.
        /// </summary>
        DateTime? deleted_at { get; set; }
    }
}
