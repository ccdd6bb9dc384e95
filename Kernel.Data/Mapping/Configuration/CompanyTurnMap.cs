/*
 * Maps CompanyTurn to the cat_company_turns table and sets id_company_turn as the primary key EF
 * Core tracks it by.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CompanyTurnMap : IEntityTypeConfiguration<CompanyTurn>
    {
        public void Configure(EntityTypeBuilder<CompanyTurn> builder)
        {
            builder.ToTable("cat_company_turns").HasKey(b => b.id_company_turn);
        }
    }
}
