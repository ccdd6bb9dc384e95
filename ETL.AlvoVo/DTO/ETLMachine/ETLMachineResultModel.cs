/*
 * Pairs a text message with an integer status in estado.
 */
namespace ETL.AlvoVo.DTO.ETLMachine
{
    public class ETLMachineResultModel
    {
        public string msg { get; set; } = null!;
        public int estado { get; set; }
    }
}
