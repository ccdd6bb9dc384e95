/*
 * Maps the Cfdi entity to the tr_cfdi table, using id_cfdi as its single-column primary key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CfdiMap : IEntityTypeConfiguration<Cfdi>
    {
        public void Configure(EntityTypeBuilder<Cfdi> builder)
        {
            builder.ToTable("tr_cfdi").HasKey(c => c.id_cfdi);
        }
    }
}
