/*
 * Sets up the Kernel API host. ConfigureServices registers controllers, Swagger documents with a
 * Bearer scheme, Newtonsoft JSON, SignalR, the SQL Server-backed DbContextKernel, JWT bearer
 * authentication, an optional Redis connection, and a scoped implementation for each domain
 * service interface. The host calls ConfigureServices before Configure, so DbContextKernel is
 * already registered when Configure receives it as a parameter. Configure then builds the request
 * pipeline in a fixed order: development-only error page and Swagger UI, then routing, CORS,
 * authentication, authorization, the logging middleware and the controller and hub endpoints.
 * Last, it attaches a rolling file logger. Configuration is the only state the two methods share.
 */
using Kernel.API.Hubs;
using Kernel.API.Filters;
using Kernel.API.Middlewares;
using Kernel.Data;
using Kernel.Domain;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json;
using StackExchange.Redis;
using System;

namespace Kernel.API
{
    /// <summary>
    /// Found by the host through the usual Startup convention and built once at application start.
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// The host supplies the merged application configuration; nothing else is set up here.
        /// </summary>
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// The connection strings "KernelDataBase" and "RedisCache" and the settings "Jwt:Issuer"
        /// and "Jwt:Key" are read from here.
        /// </summary>
        public IConfiguration Configuration { get; }
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers();
            services.AddSwaggerGen(options =>
            {
                options.SwaggerDoc("v1", new OpenApiInfo { Title = "Proyecto9", Version = "v1" });
                // Swagger UI sends an ApiKey-type scheme value unchanged in the Authorization
                // header, so the user must type the whole "Bearer <token>" text and not only the
                // token.
                options.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
                {
                    Name = "Authorization",
                    Type = SecuritySchemeType.ApiKey,
                    Scheme = "Bearer",
                    BearerFormat = "JWT",
                    In = ParameterLocation.Header,
                    Description = "JWT Authorization in header",
                });
                // The reference Id must equal the "Bearer" name given to AddSecurityDefinition, or
                // the requirement points at no scheme and Swagger UI attaches no header. The empty
                // array is the scope list, which a plain bearer token does not use.
                options.AddSecurityRequirement(new OpenApiSecurityRequirement
                {
                    {
                        new OpenApiSecurityScheme
                        {
                            Type = SecuritySchemeType.ApiKey,
                            In = ParameterLocation.Header,
                            Reference = new OpenApiReference
                            {
                                Type = ReferenceType.SecurityScheme,
                                Id = "Bearer"
                            }
                        },
                        new string[] {}
                    },
                });
                // Full type names are used as schema ids so that two classes with the same short
                // name in different namespaces do not clash in the generated document.
                options.CustomSchemaIds(x => x.FullName);
            });
            // The global filter is added to every MVC action, so exceptions from any controller
            // pass through GlobalExceptionFilterAttribute. AddNewtonsoftJson replaces the default
            // System.Text.Json formatters for request and response bodies.
            services.AddMvcCore(options => { options.Filters.Add<GlobalExceptionFilterAttribute>(); options.EnableEndpointRouting = false; }).SetCompatibilityVersion(CompatibilityVersion.Version_3_0).AddNewtonsoftJson(opt =>
            {
                // With Ignore, a reference that would re-enter an object already being written is
                // skipped instead of throwing. For example, a child whose back-reference points to
                // its parent is written without that property.
                opt.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            });
            // Required by the MapHub call in Configure.
            services.AddSignalR();

            // Scoped lifetime gives each request its own context, and the scoped services below
            // share that context within the request.
            services.AddDbContext<DbContextKernel>(options =>
            {
                options.UseSqlServer(Configuration.GetConnectionString("KernelDataBase"), sqlServerOptions =>
                {
                    // Each SQL command may run for up to 180 seconds before it times out.
                    sqlServerOptions.CommandTimeout(180);
                });
            }, ServiceLifetime.Scoped);
            // "Bearer" is the default scheme name used by AddJwtBearer, so this default makes
            // every [Authorize] check go through the JWT handler.
            services.AddAuthentication("Bearer")
                    .AddJwtBearer(options =>
                    {
                        // Issuer and audience are both checked against Jwt:Issuer, so a token must
                        // carry that same value in both iss and aud. With a ClockSkew of 10
                        // seconds, a token that expired 8 seconds ago is still accepted and one
                        // that expired 11 seconds ago is rejected. The signing key is the UTF-8
                        // bytes of Jwt:Key, so changing that setting makes every token issued
                        // earlier fail validation.
                        options.TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters
                        {
                            ValidateIssuer = true,
                            ValidateAudience = true,
                            ValidateLifetime = true,
                            ValidateIssuerSigningKey = true,
                            ValidIssuer = Configuration["Jwt:Issuer"],
                            ValidAudience = Configuration["Jwt:Issuer"],
                            ClockSkew = TimeSpan.FromSeconds(10),
                            IssuerSigningKey = new Microsoft.IdentityModel.Tokens.SymmetricSecurityKey(
                            System.Text.Encoding.UTF8.GetBytes(Configuration["Jwt:Key"])),

                        };
                    });
            // Redis is optional: when the connection string is absent or empty, no
            // IConnectionMultiplexer is registered, and any consumer must handle that it cannot be
            // resolved.
            if (!string.IsNullOrEmpty(Configuration.GetConnectionString("RedisCache")))
            {
                // Connect runs synchronously during startup, so a slow or unreachable server
                // delays startup or stops it, depending on the connection string's options.
                ConnectionMultiplexer redisConnection = ConnectionMultiplexer.Connect(Configuration.GetConnectionString("RedisCache")!);
                // A single multiplexer instance is shared by the whole application, which is how
                // the library expects the connection to be reused.
                services.AddSingleton<IConnectionMultiplexer>(redisConnection);
            }
            // The domain services are scoped, one instance per request, which lets them depend on
            // the scoped DbContextKernel. Changing any of them to singleton would capture one
            // request's context for the application's lifetime. If an interface is registered
            // twice, a single resolution returns the later registration.
            services.AddScoped<IUserService, UserService>();
            services.AddScoped<IEmailService, EmailService>();
            services.AddScoped<IAuthenticationService, AuthenticationService>();
            services.AddScoped<IUnitService, UnitService>();
            services.AddScoped<IUnitConversionService, UnitConversionService>();
            services.AddScoped<ITypePrecodedTextService, TypePrecodedTextService>();
            services.AddScoped<IPrecodedTextService, PrecodedTextService>();
            services.AddScoped<ISpecimenService, SpecimenService>();
            services.AddScoped<ISpecimenProvenanceService, SpecimenProvenancesService>();
            services.AddScoped<ITypeTransportService, TypeTransportService>();
            services.AddScoped<IPreparationTypeTransportService, PreparationTypeTransportService>();
            services.AddScoped<ISectionService, SectionService>();
            services.AddScoped<ISubSectionService, SubSectionService>();
            services.AddScoped<ISpecimenOriginService, SpecimenOriginService>();
            services.AddScoped<IExamService, ExamService>();
            services.AddScoped<IProfileService, ProfileService>();
            services.AddScoped<IPatientService, PatientService>();
            services.AddScoped<IBranchService, BranchService>();
            services.AddScoped<IMachineModelService, MachineModelService>();
            services.AddScoped<IMachineService, MachineService>();
            services.AddScoped<ICompanyService, CompanyService>();
            services.AddScoped<IStateService, StateService>();
            services.AddScoped<IMunicipalityService, MunicipalityService>();
            services.AddScoped<ILoincService, LoincService>();
            services.AddScoped<IExamMethodService, ExamMethodService>();
            services.AddScoped<IStickerService, StickerService>();
            services.AddScoped<ICompanyTurnService, CompanyTurnService>();
            services.AddScoped<IMicrositeService, MicrositeService>();
            services.AddScoped<IWorkOrderService, WorkOrderService>();
            services.AddScoped<IWorkOrderDayService, WorkOrderDayService>();
            services.AddScoped<IPrinterPointService, PrinterPointService>();
            services.AddScoped<IPriceService, PriceService>();
            services.AddScoped<IPrintTypeService, PrintTypeService>();
            services.AddScoped<IDoctorService, DoctorService>();
            services.AddScoped<ISpecialtyService, SpecialtyService>();
            services.AddScoped<IRateService, RateService>();
            services.AddScoped<ICommercialLineService, CommercialLineService>();
            services.AddScoped<ITypeRateService, TypeRateService>();
            services.AddScoped<IPayMethodService, PayMethodService>();
            services.AddScoped<ICommonDiscountService, CommonDiscountService>();
            services.AddScoped<IAgreementService, AgreementService>();
            services.AddScoped<IExamProductionCostService, ExamProductionCostService>();
            services.AddScoped<IUseCfdiService, UseCfdiService>();
            services.AddScoped<ISpecialDiscountService, SpecialDiscountService>();
            services.AddScoped<IReportsService, ReportsService>();
            services.AddScoped<INotificationService, NotificationService>();
            services.AddScoped<IFinancingMethodsService, FinancingMethodsService>();
            services.AddScoped<IExternalLaboratoriesService, ExternalLaboratoriesService>();
            services.AddScoped<IExternalLaboratoryTestsService, ExternalLaboratoryTestsService>();
            services.AddScoped<IWorkOrderPriorityService, WorkOrderPriorityService>();
            services.AddScoped<IProfitPercentageService, ProfitPercentageService>();
            services.AddScoped<IProfitTestPercentageService, ProfitTestPercentageService>();
            services.AddScoped<IPrintResultService, PrintResultService>();
            services.AddScoped<IAgreementPaymentService, AgreementPaymentService>();
            services.AddScoped<IReturnReasonService, ReturnReasonService>();
            services.AddScoped<ISamplingService, SamplingService>();
            services.AddScoped<IInvoicesService, InvoiceService>();
            services.AddScoped<IBrandService, BrandService>();
            services.AddScoped<IInfoAnalyteCharacteristicService, InfoAnalyteCharacteristicService>();
            services.AddScoped<IAppCodeService, AppCodeService>();
            services.AddScoped<IAppCodeMethodService, AppCodeMethodService>();
            services.AddScoped<IMethodService, MethodService>();
            services.AddScoped<ITransportService, TransportService>();
            services.AddScoped<ITabPriceExamService, TabPriceExamService>();
            services.AddScoped<IProfilePriceService, ProfilePricesService>();
            services.AddScoped<IQuoterService, QuoterService>();
            services.AddScoped<ISassService, SassService>();
            services.AddScoped<IDownloadMetadataService, MetadataService>();
            services.AddScoped<IAreaService, AreaService>();
            services.AddScoped<IRoomService, RoomService>();
            services.AddScoped<IDepartamentService, DepartamentService>();
            services.AddScoped<IExamIndicationService, ExamIndicationService>();
            services.AddScoped<ISampleService, SampleService>();
            services.AddScoped<IProcessService, ProcessService>();
            services.AddScoped<ISatisfactionQuestionService, SatisfactionQuestionService>();
            services.AddScoped<ITrackingService, TrackingService>();
            services.AddScoped<IRackService, RackService>();
            services.AddScoped<ICancellationReazonSampleService, CancellationReazonSampleService>();
            services.AddScoped<IPrintTicketService, PrintTicketService>();
            services.AddScoped<IExamPriceCostService, ExamPriceCostService>();
            services.AddScoped<ISellerService, SellerService>();
            // The Micro services are registered with fully qualified names because their
            // interfaces and classes live in separate Micro sub-namespaces that are not imported
            // above.
            services.AddScoped<Kernel.Domain.Interfaces.Micro.IBacteriumService, Kernel.Domain.Services.Micro.BacteriumService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.IMorphologyService, Kernel.Domain.Services.Micro.MorphologyService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.IAntibiogramService, Kernel.Domain.Services.Micro.AntibiogramService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.IAntibioticService, Kernel.Domain.Services.Micro.AntibioticService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.IIdentificationTestService, Kernel.Domain.Services.Micro.IdentificationTestService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.ICultureService, Kernel.Domain.Services.Micro.CultureService>();
            services.AddScoped<IBloodTypeService, BloodTypeService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.ISitesService, Kernel.Domain.Services.Micro.SitesService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.ISiteAreasService, Kernel.Domain.Services.Micro.SitesAreasService>();
            services.AddScoped<ILogService, LogService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.ISampleMicService, Kernel.Domain.Services.Micro.SampleMicService>();
            services.AddScoped<ITimeService, TimeService>();
            services.AddScoped<IImagenologyService, ImagenologyService>();
            services.AddScoped<ICashFlowService, CashFlowService>();
            services.AddScoped<IRolesService, RolesService>();
            services.AddScoped<IAccessService, AccessService>();
            // Registers IHttpContextAccessor as a singleton so that scoped services can read the
            // current request. Its place in this list has no effect on resolution.
            services.AddHttpContextAccessor();
            services.AddScoped<IProcessExamService, ProcessExamService>();
            services.AddScoped<IExamBranchesMaquilaService, ExamBranchesMaquilaService>();
            services.AddScoped<ISocialGenderService, SocialGenderService>();
            // The Cfdi services are fully qualified for the same reason as the Micro ones.
            services.AddScoped<Kernel.Domain.Interfaces.Cfdi.ISettingsSeriesFoliosService, Kernel.Domain.Services.Cfdi.SettingsSeriesFoliosService>();
            services.AddScoped<Kernel.Domain.Interfaces.Cfdi.ICfdiCatalogsService, Kernel.Domain.Services.Cfdi.CfdiCatalogsService>();
            services.AddScoped<IAdditionalService, AdditionalService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.ITypeSamplesService, Kernel.Domain.Services.Micro.TypeSamplesService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.IQuoterDeterminationsService, Kernel.Domain.Services.Micro.QuoterDeterminationsService>();
            services.AddScoped<Kernel.Domain.Interfaces.Micro.ICatNomService, Kernel.Domain.Services.Micro.CatNomService>();
            services.AddScoped<IOCRService, OCRService>();
            services.AddScoped<IPbiReportsService, PbiReportsService>();
            services.AddScoped<IMineRioService, MineRioService>();
            services.AddScoped<IMaterialService, MaterialService>();
            // The interface comes from the Micro namespace, but the implementation comes from
            // Kernel.Domain.Services.
            services.AddScoped<Kernel.Domain.Interfaces.Micro.IThermometerService, Kernel.Domain.Services.ThermometerService>();
        }
        /// <summary>
        /// The host resolves each parameter from the container. Middleware runs per request in the
        /// order it is added below.
        /// </summary>
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILoggerFactory loggerFactory, DbContextKernel context)
        {

            // Outside Development no developer exception page is shown and the Swagger JSON and UI
            // are not served.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
                app.UseSwagger();
                app.UseSwaggerUI(options =>
                {
                    // The path segment "v1" must match the document name given to SwaggerDoc, or
                    // the UI cannot load the document.
                    options.SwaggerEndpoint("/swagger/v1/swagger.json", "Proyecto9");
                });
            }


            // UseRouting must come before CORS, authentication, authorization and UseEndpoints,
            // because they read the endpoint that routing selects.
            app.UseRouting();
            // Any origin, header and method is allowed. This call must stay between UseRouting and
            // UseEndpoints to apply to routed requests.
            app.UseCors(builder =>
            {
                builder.WithOrigins("*").WithHeaders("*").WithMethods("*");
            });
            // Authentication must come before authorization, because authorization checks the user
            // that the JWT handler sets from the token.
            app.UseAuthentication();
            app.UseAuthorization();
            // Placed after authorization, so requests rejected with 401 or 403 end before reaching
            // this middleware.
            app.UseLogMiddleware();
            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
                // SignalR clients connect to NotificationHub at /hub/notification.
                endpoints.MapHub<NotificationHub>("/hub/notification");
            });
            // The {Date} token starts a new log file each day. Entries below Information are
            // dropped, and 1024 * 1024 * 1024 = 1,073,741,824 bytes is the size cap for each file.
            // At most 31 files are kept.
            loggerFactory.AddFile("Storage/Logs/Kernel-{Date}.log", LogLevel.Information, null, false, 1024 * 1024 * 1024, 31);

        }
    }
}
