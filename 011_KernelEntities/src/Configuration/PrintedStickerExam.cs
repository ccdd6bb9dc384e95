namespace Kernel.Entities.Configuration;

public class PrintedStickerExam
{
    public int id_printed_sticker_exam { get; set; }
}
