/*
 * Plain data holder for one machine row: brand, model, section, serial number and branch, all as
 * strings.
 */
namespace ETL.AlvoVo.DTO.ETLMachine
{
    public class ETLMachineModel
    {
        public string brand { get; set; } = null!;
        public string model { get; set; } = null!;
        public string section { get; set; } = null!;
        public string serial_number { get; set; } = null!;
        public string branch { get; set; } = null!;
    }
}
