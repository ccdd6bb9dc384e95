/*
 * Defines the EF Core context over the Kernel data. It holds one DbSet per stored entity and picks
 * up entity mappings from the configuration classes in this assembly. It also adds a soft-delete
 * filter to every entity type that has a deleted_at property. The Get*Case classes read and add
 * rows through the Branch, CommercialLine, MachineModel, SamplingItem, Transport and Users sets,
 * and each commits with SaveChangesAsync. OnModelCreating runs when EF first builds the model for
 * this context type, and EF then caches that model. Its mappings and filters therefore hold for
 * every query made through any instance of the context.
 */
using System.Linq.Expressions;
using Kernel.Entities.Configuration;
using Kernel.Entities.Configuration.CfdiCatalogs;
using Kernel.Entities.Configuration.Micro;
using Kernel.Entities.Security;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Data
{
    public class DbContextKernel : DbContext
    {
        /// <summary>
        /// Provider and connection settings arrive only through these options, since the class has
        /// no OnConfiguring. A DbContextOptions&lt;DbContextKernel&gt; must be built or registered
        /// before the context can be created.
        /// </summary>
        public DbContextKernel(DbContextOptions<DbContextKernel> options) : base(options)
        {
        }

        /// <summary>
        /// EF Core assigns every DbSet property when the context is constructed, so none of them is
        /// null even though none has an initializer. By convention the property name, not the type
        /// name, becomes the default table name unless a configuration class maps the entity
        /// elsewhere. Renaming a property such as Agreements or Users can therefore change the
        /// table EF expects to find.
        /// </summary>
        public DbSet<Additional> Additional { get; set; }
        public DbSet<Agreement> Agreements { get; set; }
        public DbSet<AgreementPeriod> AgreementPeriod { get; set; }
        public DbSet<AgreementTest> AgreementTests { get; set; }
        public DbSet<AgreementTestRange> AgreementTestRange { get; set; }
        public DbSet<AgreementTransaction> AgreementTransaction { get; set; }
        public DbSet<Analyte> Analytes { get; set; }
        public DbSet<AnalyteAgeGenderRange> AnalyteAgeGenderRanges { get; set; }
        public DbSet<AnalyteNumberAlert> AnalyteNumberAlerts { get; set; }
        public DbSet<AnalyteTextAlert> AnalyteTextAlerts { get; set; }
        public DbSet<AnalytePrecodedText> AnalytePrecodedText { get; set; }
        public DbSet<Antibiogram> Antibiogram { get; set; }
        public DbSet<AntibiogramAntibiotic> AntibiogramAntibiotic { get; set; }
        public DbSet<Antibiotic> Antibiotic { get; set; }
        public DbSet<AppCode> AppCodes { get; set; }
        public DbSet<AppCodeMethod> AppCodeMethods { get; set; }
        public DbSet<AppCodeTextEquivalence> AppCodeTextEquivalences { get; set; }
        public DbSet<Area> Area { get; set; }
        public DbSet<Bacterium> Bacterium { get; set; }
        public DbSet<BacteriumAntibiogram> BacteriumAntibiogram { get; set; }
        public DbSet<BloodType> BloodType { get; set; }
        /// <summary>
        /// GetBranchesCase looks rows up here by id_helen_branch and adds new branches through this
        /// set, so its name is part of that use case.
        /// </summary>
        public DbSet<Branch> Branch { get; set; }
        public DbSet<Brand> Brand { get; set; }
        public DbSet<CancellationReazonSample> CancellationReazonSample { get; set; }
        public DbSet<CancellationsGlobales> CancellationsGlobales { get; set; }
        public DbSet<CashFlow> CashFlow { get; set; }
        public DbSet<CashFlowPayments> CashFlowPayments { get; set; }
        public DbSet<CashFlowWorkOrders> CashFlowWorkOrders { get; set; }
        public DbSet<CatNom> CatNom { get; set; }
        public DbSet<Cfdi> Cfdi { get; set; }
        public DbSet<CfdiCancellations> CfdiCancellations { get; set; }
        public DbSet<CfdiConcepts> CfdiConcepts { get; set; }
        public DbSet<CfdiMonths> CfdiMonths { get; set; }
        public DbSet<CfdiPayments> CfdiPayments { get; set; }
        public DbSet<CfdiPeriodicity> CfdiPeriodicity { get; set; }
        public DbSet<CfdiProductsServices> CfdiProductsServices { get; set; }
        public DbSet<CfdiRelated> CfdiRelated { get; set; }
        public DbSet<CfdiRetentions> CfdiRetentions { get; set; }
        public DbSet<CfdiTaxes> CfdiTaxes { get; set; }
        public DbSet<CfdiUnits> CfdiUnits { get; set; }
        public DbSet<ClasesProductServices> ClasesProductServices { get; set; }
        public DbSet<Coins> Coins { get; set; }
        /// <summary>
        /// GetCommercialLinesCase matches rows here by id_dalvetix_commercial_line and adds the
        /// lines it doesn't find.
        /// </summary>
        public DbSet<CommercialLine> CommercialLine { get; set; }
        public DbSet<CommonDiscount> CommonDiscount { get; set; }
        public DbSet<CommonDiscountBranch> CommonDiscountBranch { get; set; }
        public DbSet<CommonDiscountCommercialLine> CommonDiscountCommercialLine { get; set; }
        public DbSet<CommonDiscountCondition> CommonDiscountCondition { get; set; }
        public DbSet<CommonDiscountExamExclude> CommonDiscountExamExclude { get; set; }
        public DbSet<CommonDiscountSection> CommonDiscountSection { get; set; }
        public DbSet<CommonDiscountTest> CommonDiscountTest { get; set; }
        public DbSet<CommonDiscountTestCurve> CommonDiscountTestCurve { get; set; }
        public DbSet<Company> Company { get; set; }
        public DbSet<CompanyBusinessName> CompanyBusinessName { get; set; }
        public DbSet<CompanyStatusChange> CompanyStatusChange { get; set; }
        public DbSet<CompanyTurn> CompanyTurn { get; set; }
        public DbSet<ComplexAnalyteCompute> ComplexAnalyteCompute { get; set; }
        public DbSet<ComplexValueAnalyte> ComplexValueAnalyte { get; set; }
        public DbSet<Culture> Culture { get; set; }
        public DbSet<CultureBacterium> CultureBacterium { get; set; }
        public DbSet<Departament> Departament { get; set; }
        public DbSet<DepartamentSpecimen> DepartamentSpecimen { get; set; }
        public DbSet<DetailSample> DetailSample { get; set; }
        public DbSet<Division> Division { get; set; }
        public DbSet<Doctor> Doctor { get; set; }
        public DbSet<Exam> Exams { get; set; }
        public DbSet<ExamBranchesMaquila> ExamBranchesMaquila { get; set; }
        public DbSet<ExamIndication> ExamIndication { get; set; }
        public DbSet<ExamMethod> ExamMethods { get; set; }
        public DbSet<ExamMethodMachineModel> ExamMethodMachineModel { get; set; }
        public DbSet<ExamProcess> ExamProcess { get; set; }
        public DbSet<ExamProductionCost> ExamProductionCost { get; set; }
        public DbSet<ExamTextAlert> ExamTextAlert { get; set; }
        public DbSet<ExamTransport> ExamTransport { get; set; }
        public DbSet<ExamsIndications> ExamsIndications { get; set; }
        public DbSet<ExternalLaboratories> ExternalLaboratories { get; set; }
        public DbSet<ExternalLaboratoryTestPrices> ExternalLaboratoryTestPrices { get; set; }
        public DbSet<ExternalLaboratoryTestReceptions> ExternalLaboratoryTestReceptions { get; set; }
        public DbSet<ExternalLaboratoryTests> ExternalLaboratoryTests { get; set; }
        public DbSet<FinancingMethods> FinancingMethods { get; set; }
        public DbSet<Gender> Gender { get; set; }
        public DbSet<GlobalCashFlow> GlobalCashFlow { get; set; }
        public DbSet<Groups> Groups { get; set; }
        public DbSet<IdentificationTest> IdentificationTest { get; set; }
        public DbSet<IncomeType> IncomeType { get; set; }
        public DbSet<InfoAnalyte> InfoAnalyte { get; set; }
        public DbSet<InvoiceDetails> InvoiceDetails { get; set; }
        public DbSet<InvoicePaymentComplement> InvoicePaymentComplement { get; set; }
        public DbSet<InvoiceReleated> InvoiceReleated { get; set; }
        public DbSet<InvoiceSettings> InvoiceSettings { get; set; }
        public DbSet<Invoices> Invoices { get; set; }
        public DbSet<Log> Logs { get; set; }
        public DbSet<Loinc> Loinc { get; set; }
        public DbSet<LoincEs> LoincEs { get; set; }
        public DbSet<Machine> Machine { get; set; }
        /// <summary>
        /// GetMachinesCase matches rows here by id_helen_machine_model and adds unknown models
        /// through this set.
        /// </summary>
        public DbSet<MachineModel> MachineModel { get; set; }
        public DbSet<Mapto> Mapto { get; set; }
        public DbSet<Material> Material { get; set; }
        public DbSet<Metadata> Metadata { get; set; }
        public DbSet<Method> Methods { get; set; }
        public DbSet<Morphology> Morphology { get; set; }
        public DbSet<Municipality> Municipality { get; set; }
        public DbSet<Notification> Notification { get; set; }
        public DbSet<NotificationCheck> NotificationCheck { get; set; }
        public DbSet<PackageSamplingItems> PackageSamplingItems { get; set; }
        public DbSet<Patient> Patients { get; set; }
        public DbSet<PatientSampleCollection> PatientSampleCollection { get; set; }
        public DbSet<PatientSampleCollectionExam> PatientSampleCollectionExam { get; set; }
        public DbSet<PayMethod> PayMethod { get; set; }
        public DbSet<PbiReports> PbiReports { get; set; }
        public DbSet<PrecodedText> PrecodedText { get; set; }
        public DbSet<PreparationTypeTransport> PreparationTypeTransport { get; set; }
        public DbSet<Price> Price { get; set; }
        public DbSet<PrintType> PrintType { get; set; }
        public DbSet<PrintTypeWorkOrder> PrintTypeWorkOrder { get; set; }
        public DbSet<PrintedStickerExam> PrintedStickerExam { get; set; }
        public DbSet<PrinterPoint> PrinterPoint { get; set; }
        public DbSet<PrinterTask> PrinterTask { get; set; }
        public DbSet<Process> Process { get; set; }
        public DbSet<Rack> Rack { get; set; }
        public DbSet<QuoterDeterDetails> QuoterDeterDetails { get; set; }
        public DbSet<QuoterDeterminations> QuoterDeterminations { get; set; }
        public DbSet<QuoterTypeSamples> QuoterTypeSamples { get; set; }
        public DbSet<Room> Room { get; set; }
        public DbSet<ReturnReason> ReturnReason { get; set; }
        public DbSet<SampleMic> SampleMic { get; set; }
        public DbSet<Sampling> Sampling { get; set; }
        public DbSet<SatisfactionAnswer> SatisfactionAnswer { get; set; }
        public DbSet<SatisfactionQuestion> SatisfactionQuestion { get; set; }
        /// <summary>
        /// GetSamplingItemsCase matches rows here by id_helen_sampling_item and adds the items it
        /// doesn't find.
        /// </summary>
        public DbSet<SamplingItem> SamplingItem { get; set; }
        public DbSet<Section> Sections { get; set; }
        public DbSet<Seller> Seller { get; set; }
        public DbSet<Sites> Sites { get; set; }
        public DbSet<SocialGender> SocialGender { get; set; }
        public DbSet<SitesAreas> SitesAreas { get; set; }
        public DbSet<TaxRegimeUseCfdi> TaxRegimeUseCfdi { get; set; }
        /// <summary>
        /// GetTransportsCase matches rows here by id_helen_transport and adds the transports it
        /// doesn't find.
        /// </summary>
        public DbSet<Transport> Transport { get; set; }
        public DbSet<Thermometer> Thermometer { get; set; }
        public DbSet<TypeDocument> TypeDocument { get; set; }
        public DbSet<TypePrecodedText> TypePrecodedText { get; set; }
        public DbSet<TypeRates> TypeRates { get; set; }
        public DbSet<TypeRelationship> TypeRelationship { get; set; }
        public DbSet<TypeSamples> TypeSamples { get; set; }
        public DbSet<TypeTransport> TypeTransport { get; set; }
        public DbSet<TypeUnits> TypeUnits { get; set; }
        public DbSet<Unit> Unit { get; set; }
        public DbSet<UnitConversion> UnitConversion { get; set; }
        public DbSet<UseCfdi> UseCfdi { get; set; }
        /// <summary>
        /// GetUsersCase matches rows here by id_helen_users and inserts the users it doesn't find.
        /// </summary>
        public DbSet<User> Users { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<View> Views { get; set; }
        /// <summary>
        /// These three types live in Kernel.Entities.Models.Security, which has no using directive
        /// here, so they are named in full.
        /// </summary>
        public DbSet<Kernel.Entities.Models.Security.RoleView> RoleViews { get; set; }
        public DbSet<Kernel.Entities.Models.Security.UserRole> UserRoles { get; set; }
        public DbSet<Kernel.Entities.Models.Security.UserSection> UserSections { get; set; }
        public DbSet<WorkOrder> WorkOrder { get; set; }
        public DbSet<WorkOrderAdditional> WorkOrderAdditional { get; set; }
        public DbSet<WorkOrderDay> WorkOrderDay { get; set; }
        public DbSet<WorkOrderDevolutions> WorkOrderDevolutions { get; set; }
        public DbSet<WorkOrderDiscount> WorkOrderDiscount { get; set; }
        public DbSet<WorkOrderDoctors> WorkOrderDoctors { get; set; }
        public DbSet<WorkOrderExam> WorkOrderExam { get; set; }
        public DbSet<WorkOrderExamAnalyte> WorkOrderExamAnalyte { get; set; }
        public DbSet<WorkOrderExamImagenology> WorkOrderExamImagenology { get; set; }
        /// <summary>
        /// The property name and type name differ here, and the conventional table name follows the
        /// property, WorkOrderExamLog.
        /// </summary>
        public DbSet<WorkOrderExamLogs> WorkOrderExamLog { get; set; }
        public DbSet<WorkOrderExamResult> WorkOrderExamResult { get; set; }
        public DbSet<WorkOrderExamResultsImage> WorkOrderExamResultsImage { get; set; }
        public DbSet<WorkOrderLogs> WorkOrderLogs { get; set; }
        public DbSet<WorkOrderPayments> WorkOrderPayments { get; set; }
        public DbSet<WorkOrderPriority> WorkOrderPriority { get; set; }
        public DbSet<WorkOrderProfile> WorkOrderProfile { get; set; }
        public DbSet<WorkOrderSticker> WorkOrderSticker { get; set; }
        public DbSet<WorkOrderStickerExam> WorkOrderStickerExam { get; set; }
        public DbSet<Quoter> Quoter { get; set; }
        public DbSet<QuoterTest> QuoterTest { get; set; }
        public DbSet<Rate> Rates { get; set; }
        public DbSet<Profile> Profiles { get; set; }
        public DbSet<ProfileExam> ProfileExams { get; set; }
        public DbSet<SectionProcess> SectionProcesses { get; set; }
        public DbSet<ProfitPercentage> ProfitPercentages { get; set; }
        public DbSet<ProfitTestPercentage> ProfitTestPercentages { get; set; }
        public DbSet<AnalyteNumberCustomValue> AnalyteNumberCustomValues { get; set; }
        public DbSet<TaxRegime> TaxRegime { get; set; }
        public DbSet<SpecialDiscount> SpecialDiscount { get; set; }
        public DbSet<AgreementPayment> AgreementPayment { get; set; }
        public DbSet<SamplingPackage> SamplingPackage { get; set; }
        public DbSet<SamplingExam> SamplingExam { get; set; }

        /// <summary>
        /// EF calls this once while building the model and reuses the result. A change here affects
        /// every context instance only after the model is built again.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Picks up every IEntityTypeConfiguration class in the assembly that defines
            // DbContextKernel. It runs before the filter loop, so the entity types and properties
            // those classes configure are already in the model when the loop checks for
            // deleted_at. A query filter that a configuration class sets on such an entity is
            // replaced by the one set below.
            modelBuilder.ApplyConfigurationsFromAssembly(typeof(DbContextKernel).Assembly);
            // Rows with deleted_at set are soft-deleted and hidden from every query.
            foreach (var entity in modelBuilder.Model.GetEntityTypes().Where(e => e.FindProperty("deleted_at") != null))
            {
                // Builds the lambda row => row.deleted_at == null by hand for each matching entity
                // type, because the CLR type is only known at run time. FindProperty also reports
                // shadow properties. Expression.Property, however, needs a CLR property named
                // deleted_at on the type or its bases, so a deleted_at that exists only as a
                // shadow property makes this throw while the model is built.
                var row = Expression.Parameter(entity.ClrType);
                var deleted_at = Expression.Property(row, "deleted_at");
                // The null constant takes deleted_at's own type so that Equal compares values of
                // one type. This requires deleted_at to be nullable, such as DateTime? or a
                // reference type, because a typed null constant of a non-nullable value type
                // throws. With the filter in place, a soft-deleted row is invisible to lookups
                // such as the FirstOrDefaultAsync calls in the Get*Case classes. If the entity has
                // deleted_at, a Helen item whose stored row was soft-deleted is therefore added
                // again as a new row. A single query can drop the filter with IgnoreQueryFilters.
                entity.SetQueryFilter(Expression.Lambda(Expression.Equal(deleted_at, Expression.Constant(null, deleted_at.Type)), row));
            }
        }
    }
}
