/*
 * Maps PrecodedText to cat_precoded_texts for EF Core, with id_precoded_text as the single column
 * that identifies each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PrecodedTextMap : IEntityTypeConfiguration<PrecodedText>
{
    public void Configure(EntityTypeBuilder<PrecodedText> builder)
    {
        builder.ToTable("cat_precoded_texts");
        builder.HasKey(u => u.id_precoded_text);
    }
}
