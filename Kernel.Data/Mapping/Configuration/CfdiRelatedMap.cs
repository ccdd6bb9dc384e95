/*
 * Maps CfdiRelated to the tr_cfdi_relateds table, keyed by id_cfdi_related.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to this assembly.
    /// </summary>
    class CfdiRelatedMap : IEntityTypeConfiguration<CfdiRelated>
    {
        public void Configure(EntityTypeBuilder<CfdiRelated> builder)
        {
            builder.ToTable("tr_cfdi_relateds").HasKey(x => x.id_cfdi_related);
        }
    }
}
