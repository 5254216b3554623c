// Stand-in for the ERP web host's service base, Unity helpers and bootstrapping: the host finds the
// modules' IBootstrapperTask exports with MEF and runs those for Web, in order, into one Unity container,
// with the ERP session and landlord registered; each user gets a Context over a child container.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Bootstrap;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Landlord;
using Sage.CA.SBS.ERP.Sage300.Common.Models;
using Unity;
using Unity.Injection;
using Unity.Resolution;

namespace Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Repository
{
    public interface IFlatRepository : IDisposable
    {
    }
}

namespace Sage.CA.SBS.ERP.Sage300.Common.Services.Base
{
    public abstract class FlatService<T, TEntity> where T : class, new()
    {
        protected Context Context { get; }

        protected FlatService(Context context) { Context = context; }

        /// <summary>The repository's "Default" registration, built with this service's context.</summary>
        protected TRepository Resolve<TRepository>() => Context.Container.Resolve<TRepository>("Default", new DependencyOverride<Context>(Context));
    }
}

namespace Sage.CA.SBS.ERP.Sage300.Common.Utilities
{
    public static class UnityUtil
    {
        public static void RegisterType<TFrom, TTo>(IUnityContainer container) where TTo : TFrom
            => container.RegisterType<TFrom, TTo>();

        public static void RegisterType<TFrom, TTo>(IUnityContainer container, string name, params InjectionMember[] members) where TTo : TFrom
            => container.RegisterType<TFrom, TTo>(name, members);

        public static void RegisterType(IUnityContainer container, Type from, Type to, string name, params InjectionMember[] members)
            => container.RegisterType(from, to, name, members);
    }
}

namespace Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Bootstrap
{
    public enum BootstrapAppliesTo { Core, Web, Worker }

    public interface IBootstrapperTask
    {
        void Execute(IUnityContainer container);
    }

    public interface IBootstrapMetadata
    {
        string Name { get; }
        BootstrapAppliesTo[] AppliesTo { get; }
        int Priority { get; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public class BootstrapMetadataExportAttribute : Attribute, IBootstrapMetadata
    {
        public BootstrapMetadataExportAttribute(string name, BootstrapAppliesTo[] appliesTo, int priority)
        {
            Name = name;
            AppliesTo = appliesTo;
            Priority = priority;
        }

        public string Name { get; }
        public BootstrapAppliesTo[] AppliesTo { get; }
        public int Priority { get; }
    }
}

namespace Sage.CA.SBS.ERP.Sage300.Common.Web
{
    /// <summary>The web host's part: loads the modules of a folder, makes a context per user and renders pages (WebViews.cs).</summary>
    public partial class WebHost
    {
        private readonly string _moduleFolder;

        public IUnityContainer Container { get; } = new UnityContainer();

        public WebHost(string moduleFolder, IBusinessEntitySession session, ILandlordRepository landlord)
        {
            _moduleFolder = moduleFolder;
            Container.RegisterInstance(session);
            Container.RegisterInstance(landlord);
            using (var catalog = new DirectoryCatalog(moduleFolder, "LansaTra.*.dll"))
            using (var mef = new CompositionContainer(catalog))
            {
                foreach (var task in mef.GetExports<IBootstrapperTask, IBootstrapMetadata>()
                                        .Where(e => e.Metadata.AppliesTo.Contains(BootstrapAppliesTo.Web))
                                        .OrderBy(e => e.Metadata.Priority))
                {
                    task.Value.Execute(Container);
                }
            }
        }

        public Context CreateContext(Guid tenantId, string userId, string company)
        {
            var context = new Context { Container = Container.CreateChildContainer(), TenantId = tenantId, ApplicationUserId = userId, Company = company };
            context.Container.RegisterInstance(context);
            return context;
        }
    }
}
