/*
 * Maps BloodType to the cat_blood_type table, whose name is singular unlike most catalog tables
 * here, keyed by id_blood_type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class BloodTypeMap : IEntityTypeConfiguration<BloodType>
    {
        public void Configure(EntityTypeBuilder<BloodType> builder)
        {
            builder.ToTable("cat_blood_type").HasKey(b => b.id_blood_type);
        }
    }
}
