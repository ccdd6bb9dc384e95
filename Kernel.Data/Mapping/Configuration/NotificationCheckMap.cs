/*
 * Maps NotificationCheck to tr_notification_checks with a composite key of id_notification and
 * id_user, allowing one row per notification and user pair.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

internal class NotificationCheckMap : IEntityTypeConfiguration<NotificationCheck>
{
    public void Configure(EntityTypeBuilder<NotificationCheck> builder)
    {
        builder.ToTable("tr_notification_checks");
        builder.HasKey(m => new { m.id_notification, m.id_user });

    }
}
