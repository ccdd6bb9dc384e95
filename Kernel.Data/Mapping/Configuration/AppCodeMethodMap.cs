/*
 * Tells EF Core that AppCodeMethod rows live in the tr_app_code_methods table and are identified
 * by the single property id_app_code_method.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class AppCodeMethodMap : IEntityTypeConfiguration<Entities.Configuration.AppCodeMethod>
    {
        public void Configure(EntityTypeBuilder<Entities.Configuration.AppCodeMethod> builder)
        {
            builder.ToTable("tr_app_code_methods").HasKey(x => x.id_app_code_method);
        }
    }
}
