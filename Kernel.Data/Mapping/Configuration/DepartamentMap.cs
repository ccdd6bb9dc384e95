/*
 * Maps Departament to the cat_departaments table, with id_departament as the primary key EF Core
 * uses for each row.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class DepartamentMap : IEntityTypeConfiguration<Departament>
    {
        public void Configure(EntityTypeBuilder<Departament> builder)
        {
            builder.ToTable("cat_departaments").HasKey(x => x.id_departament);
        }
    }
}
