/*
 * Serves a company's own view of its agreements, payments, reports and profile to callers in the
 * "Company" role. Each action takes the company id from the caller's principal via
 * ITokenUtility.ObtenerUsuario rather than from the request, throws KernelAuthenticationException
 * when that id is 0, and hands the id to one of four injected services. DetailStaments also writes
 * the id into the request body and returns the generated statement as a PDF through a shared
 * IFileUtility. UpdateFromPeriod instead checks ownership after the service returns, throwing
 * KernelForbiddenException when the agreement's company differs from the caller's.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.Agreement;
using Kernel.Domain.DTO.Configuration.AgreementPayment;
using Kernel.Domain.DTO.Configuration.Companies;
using Kernel.Domain.DTO.Configuration.Reports;
using Kernel.Domain.Entities;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers{
    [Route("api/[controller]")]
    [ApiController]
    public class CompanyWebSiteController: ControllerBase{
        private readonly IAgreementService _agreementService;
        private readonly ICompanyService _companyService;
        private readonly IAgreementPaymentService _agreementPaymentService;
        private readonly IReportsService _reportsService;

        /// <summary>
        /// Static, so one instance serves every request even though a new controller instance is
        /// created for each request.
        /// </summary>
        private static IFileUtility fileUtility = new IFileUtility();

        public CompanyWebSiteController(IAgreementService agreementService, ICompanyService companyService, IAgreementPaymentService agreementPaymentService, IReportsService reportsService)
        {
            _agreementService = agreementService;
            _companyService = companyService;
            _agreementPaymentService = agreementPaymentService;
            _reportsService = reportsService;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "Company")]
        public async Task<ActionResult<GetAllAgreementsCompany>> GetAllAgreementsByClient()
        {
            // The id comes from the authenticated principal, so the request itself carries no id
            // that could name another company; 0 is treated as no usable identity.
            int idClient = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            if (idClient == 0)
            {
                throw new KernelAuthenticationException();
            }
            var information = await _agreementService.GetAllAgreementsByCompany(idClient);
            return information;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "Company")]
        public async Task<ActionResult<DetailInformationViewModel>> GetInformationCompany()
        {
            int idClient = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            if (idClient == 0)
            {
                throw new KernelAuthenticationException();
            }
            var information = await _companyService.GetDetailInformationCompany(idClient);
            return information;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "Company")]
        public async Task<ActionResult<List<ListAgreementByClient>>> ListAgreementByClient()
        {
            int idClient = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            if (idClient == 0)
            {
                throw new KernelAuthenticationException();
            }
            var information = await _agreementPaymentService.ListAgreements(idClient);
            // Wrapped in Ok, unlike the sibling actions that return the value directly; both forms
            // give a 200 with the list as body.
            return Ok(information);
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "Company")]
        public async Task<ActionResult<List<AgreementDetailReportTransaction>>> GetAgreementDetailReportTransaction()
        {
            int idCompany = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            if (idCompany == 0)
            {
                throw new KernelAuthenticationException();
            }

            var information = await _agreementService.GetAgreementDetailReportTransaction(idCompany);
            return information;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "Company")]
        public async Task<IActionResult> DetailStaments([FromBody] GetInformationStamentTransactions getInformationStamentTransactions)
        {
            int idCompany = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            if (idCompany == 0)
            {
                throw new KernelAuthenticationException();
            }

            // Overwrites any id_company sent in the body with the caller's own id before the
            // service sees it, so the statement is built for the caller's company.
            getInformationStamentTransactions.id_company = idCompany;
            // The service returns a file name, which is joined below under Storage/Temp relative
            // to the process working directory.
            var information = await _reportsService.DetailStaments(getInformationStamentTransactions);
            
            string path = Path.Combine("Storage","Temp", information);

            // With send_email set, no file is streamed back; the caller only gets a fixed text
            // message with 200.
            if (getInformationStamentTransactions.send_email)
            {
                return Ok("CORREO ENVIADO");
            }

            // Otherwise the file at Storage/Temp/<name> is returned as application/pdf, passing
            // the service's name and the built path to the utility.
            return fileUtility.DownloadFile(information, path, "application/pdf");
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "Company")]
        public async Task<ActionResult<List<ReportAgreementStatus>>> GetReportAgreementStatus()
        {
            int idCompany = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            if (idCompany == 0)
            {
                throw new KernelAuthenticationException();
            }

            var information = await _agreementService.GetReportAgreementStatus(idCompany);
            return information;
        }


        [HttpGet("[action]")]
        [Authorize(Roles = "Company")]
        public async Task<ActionResult<CompanyAgreementViewModel>> ListAgreementsFromCompany()
        {
            int idCompany = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            if (idCompany == 0)
            {
                throw new KernelAuthenticationException();
            }
            var information = await _agreementService.ListAgreementsFromCompany(idCompany);
            return Ok(information);
        }

        /// <summary>
        /// number_period is bound from the route by name match, e.g. GET
        /// api/CompanyWebSite/UpdateFromPeriod/5/2 passes agreement 5 and period 2.
        /// </summary>
        [HttpGet("[action]/{id_agreement}/{number_period}")]
        [Authorize(Roles = "Company")]
        public async Task<ActionResult<CompanyAgreementViewModel>> UpdateFromPeriod([FromRoute] int id_agreement, int number_period)
        {
            int idCompany = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            // The service runs before any ownership check, called with the flags false and true;
            // the id_company on its result is what decides access here.
            var information = await _agreementService.UpdateFromPeriod(id_agreement,number_period, false, true);
            // When the agreement belongs to a different company than the caller's,
            // KernelForbiddenException is thrown and the information is not returned.
            if (information.id_company != idCompany)
            {
                throw new KernelForbiddenException();
            }
            return Ok(information);
        }

    }
}
