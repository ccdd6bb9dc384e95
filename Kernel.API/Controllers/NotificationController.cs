/*
 * Stores notifications through INotificationService and uses the SignalR NotificationHub to tell
 * connected clients to reload. Reading and marking notifications are scoped to the id
 * Token.GetIdUser takes from the caller's claims.
 */
using Kernel.API.Auxiliars;
using Kernel.API.Hubs;
using Kernel.Domain.DTO.Configuration.Notifications;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class NotificationController : ControllerBase
    {
        private readonly IHubContext<NotificationHub> _notificationHub;
        private readonly INotificationService _notificationService;

        public NotificationController(IHubContext<NotificationHub> notificationHub, INotificationService notificationService)
        {
            _notificationHub = notificationHub;
            _notificationService = notificationService;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> CreateNotification([FromQuery] string message, [FromQuery] string titleAlert)
        {
            await _notificationService.CreateNotification(message, titleAlert);

            // Runs only after the notification is stored, so clients reacting to the refresh
            // signal fetch a list that already includes it; the message goes to every connected
            // client, not just the sender.
            await _notificationHub.Clients.All.SendAsync("message", "refresh");
            return Ok();
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<NotificationsViewModel>> GetNotifications()
        {
            int idUser = Token.GetIdUser(User);

            NotificationsViewModel response = await _notificationService.GetNotifications(idUser);

            return Ok(response);
        }

        [HttpPost("[action]/{idNotification}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<NotificationsViewModel>> CheckNotification([FromRoute] int idNotification)
        {
            // The user id comes from the caller's identity rather than the request and is passed
            // with the notification id to the service; the response is an empty 200.
            int idUser = Token.GetIdUser(User);
            await _notificationService.CheckNotification(idUser, idNotification);

            return Ok();
        }



    }
}
