/*
 * Maps UseCfdi to cat_use_cfdi, keyed by id_use_cfdi. No further column, index or relationship
 * rules are set here.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class UseCfdiMap : IEntityTypeConfiguration<UseCfdi>
    {
        public void Configure(EntityTypeBuilder<UseCfdi> builder)
        {
            builder.ToTable("cat_use_cfdi").HasKey(u => u.id_use_cfdi);
        }
    }
}
