/*
 * Maps CatNom to the mic_cat_nom table with id_mic_nom as primary key. The rest of the mapping
 * follows conventions.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class CatNomMap:IEntityTypeConfiguration<CatNom>
    {
        public void Configure(EntityTypeBuilder<CatNom> builder)
        {
            builder.ToTable("mic_cat_nom").HasKey(s=>s.id_mic_nom);
        }
    }
}
