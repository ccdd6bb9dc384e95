/*
 * Maps the AppCode entity to the cat_app_codes table, keyed by id_app_code, when EF Core builds
 * its model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class AppCodeMap : IEntityTypeConfiguration<AppCode>
    {
        public void Configure(EntityTypeBuilder<AppCode> builder)
        {
            builder.ToTable("cat_app_codes").HasKey(x => x.id_app_code);
        }
    }
}
