/*
 * Maps TypePrecodedText to cat_type_precoded_texts, keyed by id_type_precoded_text. The nullable
 * directive turns off nullable reference warnings for this file only.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class TypePrecodedTextMap : IEntityTypeConfiguration<TypePrecodedText>
    {
        public void Configure(EntityTypeBuilder<TypePrecodedText> builder)
        {
            builder.ToTable("cat_type_precoded_texts").HasKey(u => u.id_type_precoded_text);
        }
    }
}
