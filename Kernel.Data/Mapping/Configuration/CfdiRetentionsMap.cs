/*
 * Maps CfdiRetentions to the tr_cfdi_retentions table and makes id_cfdi_retention its primary key
 * in EF Core's model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CfdiRetentionsMap : IEntityTypeConfiguration<CfdiRetentions>
    {
        public void Configure(EntityTypeBuilder<CfdiRetentions> builder)
        {
            builder.ToTable("tr_cfdi_retentions").HasKey(x => x.id_cfdi_retention);
        }
    }
}
