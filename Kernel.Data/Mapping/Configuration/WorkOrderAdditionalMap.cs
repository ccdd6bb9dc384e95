/*
 * Maps WorkOrderAdditional to tr_work_order_additionals with id_work_order_additional as its key.
 * Any link back to the work order comes from conventions.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderAdditionalMap : IEntityTypeConfiguration<WorkOrderAdditional>
    {
        public void Configure(EntityTypeBuilder<WorkOrderAdditional> builder)
        {
            builder.ToTable("tr_work_order_additionals").HasKey(x => x.id_work_order_additional);
        }
    }
}
