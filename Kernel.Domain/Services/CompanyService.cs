/*
 * Manages companies, their business names and images, signs companies in to the microsite with
 * JSON web tokens, and builds a work-order report and a CSV import. Create and Update share Save,
 * which checks code and username, copies the model and hashes a new password when one is given.
 * LoginMicrosite checks the stored hash, and Refresh validates an old token's signature before
 * issuing a new one. Both go through Token, which signs with Jwt:Key and uses Jwt:Issuer as both
 * issuer and audience.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Companies;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Companies (clients). A company with a username and password signs in to the microsite; its token has the role
    /// "Company" and id_company as NameIdentifier. The password is kept as UserService keeps it (HMACSHA512 with a salt).
    /// </summary>
    public class CompanyService : CatalogueService<Company>, ICompanyService
    {
        private readonly IConfiguration _config;

        public CompanyService(DbContextKernel context, IConfiguration config) : base(context)
        {
            _config = config;
        }

        public async Task<object> Create(CreateViewmodel model)
        {
            var company = new Company { created_at = DateTime.Now };
            await Save(company, model);
            return company.Copy<CompanyViewModel>();
        }

        public async Task Update(UpdateViewModel model) => await Save(await Find(model.id_company), model);

        private async Task Save(Company company, CreateViewmodel model)
        {
            // A new company has id 0, so no existing row is skipped. Code and username are each
            // checked only when the model gives them.
            if (await _context.Company.AnyAsync(c => c.id_company != company.id_company && (model.code != null && c.code == model.code || model.username != null && c.username == model.username)))
                throw new KernelConflictException("Another company has this code or username");
            var id = company.id_company;
            // id_company is put back after the copy, so a new company stays at 0 and is added
            // below, and an existing one keeps its key.
            model.Copy(company).id_company = id;
            // An empty or null password keeps the stored hash; a given password gets a fresh
            // 128-byte salt every time.
            if (!string.IsNullOrEmpty(model.password))
            {
                company.password_salt = RandomNumberGenerator.GetBytes(128);
                company.password_hash = HMACSHA512.HashData(company.password_salt, Encoding.UTF8.GetBytes(model.password));
            }
            if (company.id_company == 0) _context.Add(company);
            await _context.SaveChangesAsync();
        }

        public async Task UpdateBusinessName(UpdateBusinessNameModel model)
        {
            await Find(model.id_company);
            // An id_company_business_name of 0 adds a new row; any other id must exist, or
            // KernelNotFoundException is thrown. Copy then fills either row from the model.
            var row = model.id_company_business_name == 0 ? _context.Add(new CompanyBusinessName()).Entity : await BusinessName(model.id_company_business_name);
            model.Copy(row);
            await _context.SaveChangesAsync();
        }

        private async Task<CompanyBusinessName> BusinessName(int id) =>
            await _context.CompanyBusinessName.FindAsync(id) ?? throw new KernelNotFoundException("Business name not found");

        /// <summary>Keeps the uploaded logo and image under Storage/Images/Companies and their paths on the company.</summary>
        public async Task CreateOrUpdateImages(CreateOrUpdateImages model)
        {
            var company = await Find(model.id_company);
            // Each pair joins an uploaded file to the property that takes its path, so both files
            // share one loop. A missing file leaves its path as it was.
            foreach (var (file, set) in new (IFormFile, Action<string>)[] { (model.logo, p => company.logo = p), (model.image, p => company.image = p) })
            {
                if (file == null) continue;
                // A GUID in N format makes every name new: company 7 uploading logo.png gets 7-,
                // then 32 hex digits, then .png.
                var path = KernelStorage.PathFor("Images", "Companies", $"{company.id_company}-{Guid.NewGuid():N}{Path.GetExtension(file.FileName)}");
                using (var stream = File.Create(path)) await file.CopyToAsync(stream);
                set(path);
            }
            // The paths are saved once, after both files are on disk.
            await _context.SaveChangesAsync();
        }

        public Task Delete(int id_company) => Remove(id_company);

        public Task<List<CompanyViewModel>> List() => All<CompanyViewModel>();

        public Task<List<GetCompanyViewModel>> ListTypeCompanies(int typeClient) => All<GetCompanyViewModel>(c => c.type_client == typeClient);

        public Task<DetailInformationViewModel> GetDetailInformationCompany(int id_company) => Detail(c => c.id_company == id_company);

        public Task<DetailInformationViewModel> GetInformationCompany(string rfc) => Detail(c => c.rfc == rfc);

        private async Task<DetailInformationViewModel> Detail(Expression<Func<Company, bool>> where)
        {
            var company = await _context.Company.FirstOrDefaultAsync(where) ?? throw new KernelNotFoundException("Company not found");
            var detail = company.Copy<DetailInformationViewModel>();
            // A company with no turn looks up key 0. When no turn is found, company_turn stays
            // null.
            detail.company_turn = (await _context.CompanyTurn.FindAsync(company.id_company_turn ?? 0))?.name;
            detail.business_names = await ListBusinessNames(company.id_company);
            return detail;
        }

        public async Task<DetailBusinessNameModel> GetDetailBusinessName(int id_company_business_name) => (await BusinessName(id_company_business_name)).Copy<DetailBusinessNameModel>();

        public async Task<List<ListBusinessNameModel>> ListBusinessNames(int id_company) =>
            (await _context.CompanyBusinessName.Where(b => b.id_company == id_company).ToListAsync()).Select(b => b.Copy<ListBusinessNameModel>()).ToList();

        public async Task<object> LoginMicrosite(LoginViewModel model)
        {
            var company = await _context.Company.FirstOrDefaultAsync(c => c.username == model.username);
            // An unknown username, a company with no salt and a wrong password all give the same
            // exception. A null password is hashed as an empty string.
            if (company?.password_salt == null || !HMACSHA512.HashData(company.password_salt, Encoding.UTF8.GetBytes(model.password ?? "")).SequenceEqual(company.password_hash))
                throw new KernelAuthenticationException("Wrong username or password");
            return Token(company);
        }

        /// <summary>A company token, expired up to ten minutes ago at most, is traded for a new one.</summary>
        public async Task<object> Refresh(HttpRequest request)
        {
            // Lifetime checking is off so that an expired token still validates on signature,
            // issuer and audience; its age is checked by hand below. The Bearer prefix is stripped
            // from the Authorization header first.
            var result = await new JwtSecurityTokenHandler().ValidateTokenAsync(request.Headers.Authorization.ToString().Replace("Bearer ", ""), new TokenValidationParameters
            {
                ValidIssuer = _config["Jwt:Issuer"], ValidAudience = _config["Jwt:Issuer"], ValidateLifetime = false, IssuerSigningKey = Key()
            });
            // A token that has not expired passes, as does one that expired 5 minutes ago; one
            // that expired 15 minutes ago is refused.
            if (!result.IsValid || !result.ClaimsIdentity.HasClaim(ClaimTypes.Role, "Company") || result.SecurityToken.ValidTo.AddMinutes(10) < DateTime.UtcNow)
                throw new KernelAuthenticationException("Invalid token");
            // The new token is built from the company as it now stands in the database, found by
            // the NameIdentifier claim.
            return Token(await Find(int.Parse(result.ClaimsIdentity.FindFirst(ClaimTypes.NameIdentifier).Value)));
        }

        private SymmetricSecurityKey Key() => new(Encoding.UTF8.GetBytes(_config["Jwt:Key"]));

        private CompanyTokenViewModel Token(Company company)
        {
            var claims = new[] { new Claim(ClaimTypes.NameIdentifier, company.id_company.ToString()), new Claim(ClaimTypes.Name, company.username), new Claim(ClaimTypes.Role, "Company") };
            // Tokens last 24 hours from issue and carry no not-before time.
            var token = new JwtSecurityToken(_config["Jwt:Issuer"], _config["Jwt:Issuer"], claims, null, DateTime.UtcNow.AddHours(24), new SigningCredentials(Key(), SecurityAlgorithms.HmacSha256));
            return new CompanyTokenViewModel { id_company = company.id_company, name = company.name, token = new JwtSecurityTokenHandler().WriteToken(token) };
        }

        /// <summary>Each company with its work orders between the two dates (inclusive), and whether it was added in them.</summary>
        public async Task<ReportsCompanyViewModel> ReportsCompany(string date_ini, string date_end)
        {
            // The end date gets one day added and is compared with <, so the whole end day counts;
            // the start is inclusive.
            var (from, to) = (DateTime.Parse(date_ini), DateTime.Parse(date_end).AddDays(1));
            // Counting happens in the query, one count per company, and the totals are summed in
            // memory.
            var rows = await _context.Company.Select(c => new ReportCompanyRow
            {
                id_company = c.id_company, name = c.name, is_new = c.created_at >= from && c.created_at < to,
                work_orders = _context.WorkOrder.Count(w => w.id_company == c.id_company && w.created_at >= from && w.created_at < to)
            }).ToListAsync();
            return new ReportsCompanyViewModel { new_companies = rows.Count(r => r.is_new), work_orders = rows.Sum(r => r.work_orders), companies = rows };
        }

        /// <summary>
        /// Lines of code,name,rfc,email,phone,type_client after a header line; a known code updates that company.
        /// </summary>
        public async Task LoadCsvClients(CsvClients model)
        {
            // The first line is read and discarded as the header.
            using var reader = new StreamReader(model.file.OpenReadStream());
            await reader.ReadLineAsync();
            for (var line = await reader.ReadLineAsync(); line != null; line = await reader.ReadLineAsync())
            {
                var f = line.Split(',').Select(x => x.Trim()).ToArray();
                // Fields are split on every comma and trimmed. Lines with fewer than six fields
                // are skipped, and anything past the sixth is ignored.
                if (f.Length < 6) continue;
                // A code found in the database updates that company; otherwise a new company is
                // added with created_at set to now.
                var company = await _context.Company.FirstOrDefaultAsync(c => c.code == f[0]) ?? _context.Add(new Company { code = f[0], created_at = DateTime.Now }).Entity;
                (company.name, company.rfc, company.email, company.phone, company.type_client) = (f[1], f[2], f[3], f[4], int.Parse(f[5]));
            }
            // All rows are saved together at the end, so a type_client that int.Parse rejects
            // throws before anything from the file is saved.
            await _context.SaveChangesAsync();
        }
    }
}
