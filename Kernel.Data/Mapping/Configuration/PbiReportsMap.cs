/*
 * Maps PbiReports to the tr_pbi_reports table for EF Core, identifying every row by the
 * id_pbi_report primary key column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PbiReportsMap : IEntityTypeConfiguration<PbiReports>
{
    public void Configure(EntityTypeBuilder<PbiReports> builder)
    {
        builder.ToTable("tr_pbi_reports");
        builder.HasKey(w => w.id_pbi_report);
    }
}
