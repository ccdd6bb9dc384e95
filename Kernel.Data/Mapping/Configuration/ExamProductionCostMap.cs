/*
 * Maps ExamProductionCost to the tr_exam_production_costs table for Entity Framework Core, with
 * id_exam_production_cost as the single-column primary key used to identify and track each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExamProductionCostMap : IEntityTypeConfiguration<ExamProductionCost>
{
    public void Configure(EntityTypeBuilder<ExamProductionCost> builder)
    {
        builder.ToTable("tr_exam_production_costs");
        builder.HasKey(p => p.id_exam_production_cost);
    }
}
