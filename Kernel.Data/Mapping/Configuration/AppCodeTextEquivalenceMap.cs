/*
 * Maps AppCodeTextEquivalence to the tr_app_code_text_equivalences table, with
 * id_app_code_text_equivalences as the single key property EF Core identifies each row by.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class AppCodeTextEquivalenceMap : IEntityTypeConfiguration<AppCodeTextEquivalence>
    {
        public void Configure(EntityTypeBuilder<AppCodeTextEquivalence> builder)
        {
            builder.ToTable("tr_app_code_text_equivalences").HasKey(a => a.id_app_code_text_equivalences);
        }
    }
}
