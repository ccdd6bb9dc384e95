/*
 * Maps CfdiConcepts to the tr_cfdi_concepts table and declares id_cfdi_concept as the key EF Core
 * uses to identify each row.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CfdiConceptsMap : IEntityTypeConfiguration<CfdiConcepts>
    {
        public void Configure(EntityTypeBuilder<CfdiConcepts> builder)
        {
            builder.ToTable("tr_cfdi_concepts").HasKey(c => c.id_cfdi_concept);
        }
    }
}
