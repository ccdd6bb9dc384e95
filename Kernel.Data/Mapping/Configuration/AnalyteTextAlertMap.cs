using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    /// <summary>
    /// Configures the EF-Core entity type mapping for the <see cref="AnalyteTextAlert"/> entity.
    /// Maps the entity to the <c>tr_analyte_text_alerts</c> table with its primary key.
    /// </summary>
    public class AnalyteTextAlertMap : IEntityTypeConfiguration<AnalyteTextAlert>
    {
        /// <summary>
        /// Applies the fluent configuration for the <see cref="AnalyteTextAlert"/> entity.
        /// </summary>
        /// <param name="builder">The <see cref="EntityTypeBuilder{AnalyteTextAlert}"/> used to configure the entity.</param>
        public void Configure(EntityTypeBuilder<AnalyteTextAlert> builder)
        {
            // Set table name for the AnalyteTextAlert entity
            builder.ToTable("tr_analyte_text_alerts").HasKey(x => x.id_analyte_text_alert);
        }
    }
}
