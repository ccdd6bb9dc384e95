/*
 * Maps Notification to tr_notifications keyed by id_notification; like NotificationCheckMap, this
 * configuration class is internal to its assembly.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

internal class NotificationMap : IEntityTypeConfiguration<Notification>
{
    public void Configure(EntityTypeBuilder<Notification> builder)
    {
        builder.ToTable("tr_notifications");
        builder.HasKey(m => m.id_notification);

    }
}
