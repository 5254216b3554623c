/*
 * Registers the WW module's services and repositories in the Unity container when the bootstrap
 * framework runs this task. Execute first maps the five service interfaces to their EntityService
 * implementations, then registers the five repositories, each closed over its concrete model type.
 * The entity interfaces that those services resolve are registered here. A new model therefore
 * needs both a service mapping and a matching repository block.
 */
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Bootstrap;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Repository;
using Sage.CA.SBS.ERP.Sage300.Common.Models;
using Sage.CA.SBS.ERP.Sage300.Common.Utilities;
using Unity;

using LansaTra.WW.BusinessRepository;
using LansaTra.WW.Interfaces.BusinessRepository;
using LansaTra.WW.Interfaces.Services;

using LansaTra.WW.Models;
using LansaTra.WW.Services;

namespace LansaTra.WW.Services
{
    /// <summary>
    /// The MEF Export makes the class discoverable as an IBootstrapperTask, and the metadata names
    /// the module "WW" and applies it to Core, Web and Worker.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IBootstrapperTask))]
    [BootstrapMetadataExport("WW", new[] { BootstrapAppliesTo.Core, BootstrapAppliesTo.Web, BootstrapAppliesTo.Worker }, 10)]
    public class WWBootstrapper : IBootstrapperTask
    {
        // Registers services and then repositories against the container the bootstrap framework
        // passes in.
        public void Execute(IUnityContainer container)
        {
            RegisterService(container);
            RegisterRepositories(container);
        }

        private void RegisterService(IUnityContainer container)
        {
            // Each service interface is closed over its concrete model type, so only that exact T
            // is mapped (for example IApprovalConsoleService<ApprovalConsole>), and these
            // registrations carry no name.
            UnityUtil.RegisterType<ILicenseInfoService<LicenseInfo>, LicenseInfoEntityService<LicenseInfo>>(container);
            UnityUtil.RegisterType<IApprovalDatabaseService<ApprovalDatabase>, ApprovalDatabaseEntityService<ApprovalDatabase>>(container);
            UnityUtil.RegisterType<IApprovalConsoleService<ApprovalConsole>, ApprovalConsoleEntityService<ApprovalConsole>>(container);
            UnityUtil.RegisterType<IAuditReportService<AuditReport>, AuditReportEntityService<AuditReport>>(container);
            UnityUtil.RegisterType<ISubmitBatchService<SubmitBatch>, SubmitBatchEntityService<SubmitBatch>>(container);
        }

        private void RegisterRepositories(IUnityContainer container)
        {
            // Each model gets three registrations: an IFlatRepository named "WW" plus the model
            // name, and the entity interface under "Default" and under "Session".
            // InjectionConstructor tells Unity which repository constructor to call: Context alone
            // for the first two, and Context plus IBusinessEntitySession for "Session".
            UnityUtil.RegisterType<IFlatRepository, LicenseInfoRepository<LicenseInfo>>(container, "WWLicenseInfo", new Unity.Injection.InjectionConstructor(typeof(Context)));
            // "Default" and "Session" map the same interface to the same repository type and
            // differ only in the constructor chosen, so the name a caller resolves picks the
            // constructor.
            UnityUtil.RegisterType(container, typeof(ILicenseInfoEntity<LicenseInfo>), typeof(LicenseInfoRepository<LicenseInfo>), "Default", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(ILicenseInfoEntity<LicenseInfo>), typeof(LicenseInfoRepository<LicenseInfo>), "Session", new Unity.Injection.InjectionConstructor(typeof(Context), typeof(Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity.IBusinessEntitySession)));
            UnityUtil.RegisterType<IFlatRepository, ApprovalDatabaseRepository<ApprovalDatabase>>(container, "WWApprovalDatabase", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(IApprovalDatabaseEntity<ApprovalDatabase>), typeof(ApprovalDatabaseRepository<ApprovalDatabase>), "Default", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(IApprovalDatabaseEntity<ApprovalDatabase>), typeof(ApprovalDatabaseRepository<ApprovalDatabase>), "Session", new Unity.Injection.InjectionConstructor(typeof(Context), typeof(Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity.IBusinessEntitySession)));
            UnityUtil.RegisterType<IFlatRepository, ApprovalConsoleRepository<ApprovalConsole>>(container, "WWApprovalConsole", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(IApprovalConsoleEntity<ApprovalConsole>), typeof(ApprovalConsoleRepository<ApprovalConsole>), "Default", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(IApprovalConsoleEntity<ApprovalConsole>), typeof(ApprovalConsoleRepository<ApprovalConsole>), "Session", new Unity.Injection.InjectionConstructor(typeof(Context), typeof(Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity.IBusinessEntitySession)));
            UnityUtil.RegisterType<IFlatRepository, AuditReportRepository<AuditReport>>(container, "WWAuditReport", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(IAuditReportEntity<AuditReport>), typeof(AuditReportRepository<AuditReport>), "Default", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(IAuditReportEntity<AuditReport>), typeof(AuditReportRepository<AuditReport>), "Session", new Unity.Injection.InjectionConstructor(typeof(Context), typeof(Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity.IBusinessEntitySession)));
            // SubmitBatch follows the same three-line pattern. Leaving out the "Session" line or
            // the IFlatRepository line for a model leaves that name unregistered.
            UnityUtil.RegisterType<IFlatRepository, SubmitBatchRepository<SubmitBatch>>(container, "WWSubmitBatch", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(ISubmitBatchEntity<SubmitBatch>), typeof(SubmitBatchRepository<SubmitBatch>), "Default", new Unity.Injection.InjectionConstructor(typeof(Context)));
            UnityUtil.RegisterType(container, typeof(ISubmitBatchEntity<SubmitBatch>), typeof(SubmitBatchRepository<SubmitBatch>), "Session", new Unity.Injection.InjectionConstructor(typeof(Context), typeof(Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity.IBusinessEntitySession)));
        }
    }
}
