/*
 * Login reply that carries a message, the printer point id and a token.
 */
namespace PrinterAPI.DTO
{
    public class LoginResultModel
    {
        public string msg { get; set; }
        public int id_printer_point { get; set; }
        public string token { get; set; }
    }
}
