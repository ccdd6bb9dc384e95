/*
 * Maps ComplexValueAnalyte to the tr_complex_value_analytes table, keyed by
 * id_complex_value_analyte.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    /// <summary>
    /// No access modifier, so this class is internal and visible only inside its assembly.
    /// </summary>
    class ComplexValueAnalyteMap : IEntityTypeConfiguration<ComplexValueAnalyte>
    {
        public void Configure(EntityTypeBuilder<ComplexValueAnalyte> builder)
        {
            builder.ToTable("tr_complex_value_analytes").HasKey(cva => cva.id_complex_value_analyte);
            
        }
    }
}
