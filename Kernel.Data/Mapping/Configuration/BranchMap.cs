/*
 * Maps the Branch entity to the cat_branches table with id_branch as key; ToTable returns the same
 * entity builder, which is what lets HasKey chain after it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class BranchMap : IEntityTypeConfiguration<Branch>
    {
        public void Configure(EntityTypeBuilder<Branch> builder)
        {
            // Set table name for the entity
            builder.ToTable("cat_branches")
                // Set primary key
                .HasKey(b => b.id_branch);
        }
    }
}
