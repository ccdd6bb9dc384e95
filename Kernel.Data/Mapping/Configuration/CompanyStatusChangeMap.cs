/*
 * Maps CompanyStatusChange to the tr_company_status_change table, identifying each row by
 * id_company_status_change when EF Core builds its model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CompanyStatusChangeMap : IEntityTypeConfiguration<CompanyStatusChange>
    {
        public void Configure(EntityTypeBuilder<CompanyStatusChange> builder)
        {
            builder.ToTable("tr_company_status_change").HasKey(c => c.id_company_status_change);
        }
    }
}
