/*
 * Maps WorkOrderDoctors to tr_work_order_doctors, keyed by id_work_order_doctor. The remaining
 * columns and relationships follow conventions.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderDoctorsMap: IEntityTypeConfiguration<WorkOrderDoctors>
    {
        public void Configure(EntityTypeBuilder<WorkOrderDoctors> builder)
        {
            builder.ToTable("tr_work_order_doctors").HasKey(x=>x.id_work_order_doctor);
        }
    }
}
