/*
 * Maps WorkOrderProfile to tr_work_order_profiles, keyed by id_work_order_profile. No relationship
 * or column configuration is added in this class.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderProfileMap:IEntityTypeConfiguration<WorkOrderProfile>
    {
        public void Configure(EntityTypeBuilder<WorkOrderProfile> builder)
        {
            builder.ToTable("tr_work_order_profiles").HasKey(wp => wp.id_work_order_profile);
        }
    }
}
