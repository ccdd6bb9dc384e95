/*
 * Issues signed JWTs for printer points. Login finds a PrinterPoint by case-insensitive username
 * and returns its id with a new token. Refresh checks the signature, issuer and audience of the
 * bearer token it receives, then issues a new token for the same username if the old one has not
 * expired or expired at most ten minutes ago. Both endpoints build their token with GetToken,
 * which assembles the claims, and MakeToken, which signs them, so MakeToken and the validation
 * settings in Refresh must read the same Jwt:Key and Jwt:Issuer settings.
 */
using PrinterAPI.Data;
using PrinterAPI.DTO;
using PrinterAPI.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;

namespace PrinterAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class UsersController : ControllerBase
    {
        private DBContextPrinter _context;
        private IConfiguration _config;

        public UsersController(DBContextPrinter dBContextPrinter, IConfiguration configuration)
        {
            _context = dBContextPrinter;
            _config = configuration;
        }

        #region Login query
        /// <summary>
        /// With the controller route this endpoint is reached at api/Users/Login, and Refresh at
        /// api/Users/Refresh.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<ActionResult<LoginResultModel>> Login([FromBody] LoginViewModel model) 
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            //Obtengo el username del request y lo guardo en una variable.
            var username = model.username.ToLower();

            //La guardo aquí para que pueda ser accesible en las otras propiedades. Si uso var por algún motivo no toma el valor correctamente.
            PrinterPoint printerPoint;
            //Buscamos un printerPoint con el username con el que se intentó loguear.
            printerPoint = await _context.PrinterPoints.Where(u => u.username.ToLower() == username.ToLower()).FirstOrDefaultAsync();

            //Si no lo encontramos arrojamos unauthorized.
            if (printerPoint == null)
            {
                // An unknown username gets a bare 401 with no message.
                return Unauthorized();
            }

            //Si sí, lo encontramos, regresamos un objeto LoginResult con nuestros datos que incluyen el JWT.
            return Ok(new LoginResultModel
            {
                msg = "Éxito",
                id_printer_point = printerPoint.id_printer_point,
                token = GetToken(printerPoint)
            });
        }
        #endregion

        [HttpPost("[action]")]
        public async Task<ActionResult<LoginResultModel>> Refresh()
        {
            var authorization_header = "";
            //Tomamos el token que recibimos en el request. 
            if (!HttpContext.Request.Headers.TryGetValue("Authorization", out var authorization_headers))
            {
                // A request with no Authorization header is rejected before any token parsing.
                return Unauthorized();
            }
            // Only the first Authorization value is read. "Bearer abc" becomes "abc" by dropping
            // its 7-character prefix, and a value without the prefix is used as it is.
            var authorization_headers_first = authorization_headers.ElementAt(0);
            authorization_header = authorization_headers_first.StartsWith("Bearer ") ? authorization_headers_first.Substring(7) : authorization_headers_first;

            var tokenHandler = new JwtSecurityTokenHandler();
            // Lifetime is not validated here, so expired tokens reach the manual grace-window
            // check below. Audience is compared with Jwt:Issuer because MakeToken writes that
            // value as the audience.
            var tokenValidationParameters = new TokenValidationParameters
            {
                ValidateIssuer = true,
                ValidateAudience = true,
                ValidateLifetime = false,
                ValidateIssuerSigningKey = true,
                ValidIssuer = _config["Jwt:Issuer"],
                ValidAudience = _config["Jwt:Issuer"],
                ClockSkew = TimeSpan.FromMinutes(10),
                IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_config["Jwt:Key"]))

            };

            // If the signature, issuer or audience does not match, ValidateToken throws, and this
            // action does not catch the exception.
            var principal = tokenHandler.ValidateToken(authorization_header, tokenValidationParameters, out var rawValidateToken);

            // Accepts tokens that expired up to 10 minutes ago. If ValidTo is 12:00 UTC, a refresh
            // at 12:08 passes (12:10 >= 12:08) and one at 12:11 is refused.
            if(rawValidateToken.ValidTo.AddMinutes(10) >= DateTime.UtcNow)
            {
                // Identity.Name holds the username that GetToken stored in the name claim. The
                // database lookup confirms that the printer point still exists.
                var printerPoint = await _context.PrinterPoints.Where(u => u.username.ToLower() == principal.Identity.Name.ToLower()).FirstOrDefaultAsync();
                
                //Si no lo encontramos arrojamos unauthorized.
                if (printerPoint == null)
                {
                    return Unauthorized();
                }

                //Si sí, lo encontramos, regresamos un objeto LoginResult con nuestros datos que incluyen el JWT.
                return Ok(new LoginResultModel
                {
                    msg = "Éxito",
                    id_printer_point = printerPoint.id_printer_point,
                    token = GetToken(printerPoint)
                });
            }
            else
            {
                return Unauthorized();
            }


        }

        #region Auxiliary methods

        /// <summary>
        /// Stores the printer point's id and username, a fixed "Printer" role and a "Printer" flag
        /// of "1". Refresh later reads the username back through the name claim.
        /// </summary>
        private string GetToken(PrinterPoint printer)
        {
            var claims = new List<Claim>
            {
                new Claim(ClaimTypes.NameIdentifier,printer.id_printer_point.ToString()),
                new Claim(ClaimTypes.Name,printer.username),
                new Claim(ClaimTypes.Role,"Printer"),
                new Claim("Name",printer.username),
                new Claim("Printer","1")

            };

            return MakeToken(claims);
        }

        /// <summary>
        /// Hashes the UTF-8 password with HMAC-SHA512 keyed by the salt and compares the result
        /// byte by byte with the stored hash. A hash of a different length returns false.
        /// </summary>
        private bool CheckPasswordHash(string password, byte[] passwordHashStored, byte[] passwordSalt)
        {
            using (var hmac = new HMACSHA512(passwordSalt))
            {
                var computedHash = hmac.ComputeHash(Encoding.UTF8.GetBytes(password));
                return computedHash.SequenceEqual(passwordHashStored);
            }
        }

        private string MakeToken(List<Claim> claims)
        {
            // The key is the UTF-8 bytes of Jwt:Key. The library rejects keys that are too short
            // for HMAC-SHA256 when it signs.
            var symmetricSecurityKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_config["Jwt:Key"]));
            var signingCredentials = new SigningCredentials(symmetricSecurityKey, SecurityAlgorithms.HmacSha256);

            var issuer = _config["Jwt:Issuer"];
            // The audience is the issuer value, which matches ValidAudience in Refresh.
            var audience = _config["Jwt:Issuer"];


            // There is no not-before time, and the token expires 24 hours after it is issued.
            var token = new JwtSecurityToken(issuer, audience, claims, null, DateTime.Now.AddHours(24), signingCredentials);
            return new JwtSecurityTokenHandler().WriteToken(token);
        }
        #endregion

    }
}
