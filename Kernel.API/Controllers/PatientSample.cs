/*
 * An empty API controller at api/PatientSample that defines no actions.
 */
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PatientSample : ControllerBase
    {
        public PatientSample()
        {
            
        }
    }
}
