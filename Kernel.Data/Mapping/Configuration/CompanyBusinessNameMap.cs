/*
 * Maps CompanyBusinessName to the tr_company_business_name table and declares
 * id_company_business_name as the primary key EF Core uses.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CompanyBusinessNameMap : IEntityTypeConfiguration<CompanyBusinessName>
    {
        public void Configure(EntityTypeBuilder<CompanyBusinessName> builder)
        {
            builder.ToTable("tr_company_business_name").HasKey(c => c.id_company_business_name);
        }
    }
}
