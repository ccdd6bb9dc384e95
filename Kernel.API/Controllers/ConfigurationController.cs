/*
 * Returns the default logo image, read from Storage/Images/DefaultLogo under the file name held in
 * the GlobalVariables:logo setting.
 */
using System.IO;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace Kernel.API.Controllers{
    [Route("api/[controller]")]
    [ApiController]
    public class ConfigurationController : ControllerBase
    {
        private readonly IConfiguration _config;

        public ConfigurationController(IConfiguration config)
        {
            _config = config;
        }

        [HttpGet("[action]")]
        public IActionResult Logo()
        {
            var archivo = _config["GlobalVariables:logo"];
            var extension = _config["GlobalVariables:extension"];
            var path = Path.Combine("Storage","Images", "DefaultLogo", archivo);
            var bytesFile = System.IO.File.ReadAllBytes(path);
            // The content type is built from the GlobalVariables:extension setting, so "png" gives
            // image/png; a missing file makes ReadAllBytes throw before this line.
            return base.File(bytesFile, "image/" + extension);
        }
    }
}
