/*
 * Maps ComplexAnalyteCompute to the tr_complex_analyte_computes table, using
 * id_complex_analyte_compute as its single-column primary key for EF Core.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class ComplexAnalyteComputeMap : IEntityTypeConfiguration<ComplexAnalyteCompute>
    {
        public void Configure(EntityTypeBuilder<ComplexAnalyteCompute> builder)
        {
            builder.ToTable("tr_complex_analyte_computes").HasKey(cac => cac.id_complex_analyte_compute);
        }
    }
}
