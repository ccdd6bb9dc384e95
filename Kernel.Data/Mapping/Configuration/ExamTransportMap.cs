/*
 * Maps ExamTransport to tr_exam_transports with a composite key, so EF Core tracks one row per
 * id_exam and id_transport pair while either id may repeat on its own.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExamTransportMap : IEntityTypeConfiguration<ExamTransport>
{
    public void Configure(EntityTypeBuilder<ExamTransport> builder)
    {
        builder.ToTable("tr_exam_transports");
        // Key columns follow the anonymous type's member order: id_exam first, then id_transport.
        builder.HasKey(x => new
        {
            x.id_exam,
            x.id_transport
        });
    }
}
