/*
 * Every field is a string, birthday and validity included, so callers must parse the dates
 * themselves, unlike the patient forms, which take birthday as a DateTime.
 */
namespace Kernel.Domain.DTO.Configuration.OCR
{
    /// <summary>Fields read from the front of an INE voter card.</summary>
    public class OCRIneReturn
    {
        public string paternal_surname { get; set; }
        public string maternal_surname { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string elector_key { get; set; }
        public string curp { get; set; }
        public string birthday { get; set; }
        public string gender { get; set; }
        public string validity { get; set; }
    }
}
