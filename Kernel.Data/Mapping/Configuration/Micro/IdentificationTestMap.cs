/*
 * Maps IdentificationTest to mic_cat_identification_tests, keyed by id_mic_identification_test.
 * Without this key, Entity Framework Core cannot track or update these rows.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class IdentificationTestMap : IEntityTypeConfiguration<IdentificationTest>
    {
        public void Configure(EntityTypeBuilder<IdentificationTest> builder)
        {
            builder.ToTable("mic_cat_identification_tests").HasKey(x => x.id_mic_identification_test);
        }
    }
}
