/*
 * Login request of the printer API that carries only a username.
 */
namespace PrinterAPI.DTO
{
    public class LoginViewModel
    {
        public string username { get; set; }
    }
}
