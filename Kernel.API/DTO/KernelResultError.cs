/*
 * Error body written by the exception filter: a tracking id, the HTTP status code and a message.
 */
namespace Kernel.API.DTO
{
    public class KernelResultError
    {
        public Guid TrackId { get; set; }
        public int Code { get; set; }
        public string Msg { get; set; }

    }
}
