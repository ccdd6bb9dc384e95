/*
 * SignalR hub declaring no methods of its own, only the base connection behaviour.
 */
using Microsoft.AspNetCore.SignalR;

namespace Kernel.API.Hubs
{
    public class NotificationHub : Hub
    {
        public NotificationHub() 
        { 

        }
    }
}
