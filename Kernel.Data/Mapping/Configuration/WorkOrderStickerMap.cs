/*
 * Maps WorkOrderSticker to tr_work_order_stickers, keyed by id_work_order_sticker. The
 * sticker-exam link table uses this same column name in its composite key.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderStickerMap: IEntityTypeConfiguration<WorkOrderSticker>
    {
        public void Configure(EntityTypeBuilder<WorkOrderSticker> builder)
        {
            builder.ToTable("tr_work_order_stickers").HasKey(w => w.id_work_order_sticker);
        }
    }
}
