// Stand-in for the ERP web site's rendering of module pages: a view engine that maps virtual paths to the
// precompiled page types ([PageVirtualPath]) and compiles a .cshtml of the site's folder at run time (Razor
// with MvcWebPageRazorHost, then the C# compiler), and a fake HTTP context to render a page or a
// controller's view to text.
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Razor;
using System.Web.Razor;
using System.Web.Routing;
using System.Web.WebPages;
using Microsoft.CSharp;
using Sage.CA.SBS.ERP.Sage300.Common.Models;

namespace Sage.CA.SBS.ERP.Sage300.Common.Web
{
    public class ModuleViewEngine : IViewEngine, IVirtualPathFactory
    {
        private readonly string _root;
        private readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Pages come from the loaded LansaTra assemblies, and from the .cshtml files under the root folder.</summary>
        public ModuleViewEngine(string root)
        {
            _root = root;
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("LansaTra.")).SelectMany(a => a.GetTypes()))
            {
                var path = type.GetCustomAttributes(typeof(PageVirtualPathAttribute), false).Cast<PageVirtualPathAttribute>().FirstOrDefault()?.VirtualPath;
                if (path != null) _pages[Key(path)] = type;
            }
        }

        private static string Key(string virtualPath) => virtualPath.TrimStart('~');

        private Type PageType(string virtualPath)
        {
            lock (_pages)
            {
                if (!_pages.TryGetValue(Key(virtualPath), out var type))
                {
                    var file = Path.Combine(_root, Key(virtualPath).TrimStart('/'));
                    _pages[Key(virtualPath)] = type = File.Exists(file) ? Compile(virtualPath, file) : null;
                }
                return type;
            }
        }

        private static Type Compile(string virtualPath, string file)
        {
            var host = new MvcWebPageRazorHost(virtualPath, file);
            foreach (var name in new[] { "System.Web.Mvc", "System.Web.Mvc.Ajax", "System.Web.Mvc.Html", "System.Web.Routing" }) host.NamespaceImports.Add(name);
            GeneratorResults code;
            using (var reader = File.OpenText(file)) code = new RazorTemplateEngine(host).GenerateCode(reader);
            var references = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.Location != "")
                                      .GroupBy(a => a.GetName().Name).Select(g => g.First().Location).ToList();
            references.Add("Microsoft.CSharp.dll");
            var result = new CSharpCodeProvider().CompileAssemblyFromDom(new CompilerParameters(references.ToArray()) { GenerateInMemory = true }, code.GeneratedCode);
            if (result.Errors.HasErrors) throw new InvalidOperationException(virtualPath + ": " + string.Join("; ", result.Errors.Cast<CompilerError>().Where(e => !e.IsWarning)));
            return result.CompiledAssembly.GetTypes().First(t => typeof(WebPageRenderingBase).IsAssignableFrom(t));
        }

        public bool Exists(string virtualPath) => PageType(virtualPath) != null;

        public object CreateInstance(string virtualPath)
        {
            var page = (WebPageExecutingBase)Activator.CreateInstance(PageType(virtualPath));
            page.VirtualPath = virtualPath;
            page.VirtualPathFactory = this;
            return page;
        }

        /// <summary>
        /// masterName and useCache are ignored, whereas MVC's RazorViewEngine applies the master
        /// name as the layout and caches the views it locates.
        /// </summary>
        public ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache) => Find(controllerContext, viewName, true);

        public ViewEngineResult FindPartialView(ControllerContext controllerContext, string partialViewName, bool useCache) => Find(controllerContext, partialViewName, false);

        private ViewEngineResult Find(ControllerContext controllerContext, string name, bool isView)
        {
            var values = controllerContext.RouteData.Values;
            // Only one location is tried, the controller's folder in the area, where MVC's
            // RazorViewEngine also searches the Shared folders and .vbhtml files. For example,
            // area WW, controller AuditReport and name Index give
            // ~/Areas/WW/Views/AuditReport/Index.cshtml.
            var path = name.StartsWith("~") ? name : "~/Areas/" + values["area"] + "/Views/" + values["controller"] + "/" + name + ".cshtml";
            return Exists(path) ? new ViewEngineResult(new PageView(this, path, isView), this) : new ViewEngineResult(new[] { path });
        }

        /// <summary>
        /// Empty, while MVC's view engines dispose a released view that implements IDisposable.
        /// </summary>
        public void ReleaseView(ControllerContext controllerContext, IView view) { }

        private class PageView : IView
        {
            private readonly ModuleViewEngine _engine;
            private readonly string _path;
            private readonly bool _isView;

            public PageView(ModuleViewEngine engine, string path, bool isView) { _engine = engine; _path = path; _isView = isView; }

            /// <summary>Runs the page as MVC's Razor views run, with _ViewStart pages for a view.</summary>
            public void Render(ViewContext viewContext, TextWriter writer)
            {
                var page = (WebViewPage)_engine.CreateInstance(_path);
                page.ViewContext = viewContext;
                page.ViewData = viewContext.ViewData;
                page.InitHelpers();
                var startPage = _isView ? StartPage.GetStartPage(page, "_ViewStart", new[] { "cshtml" }) : null;
                page.ExecutePageHierarchy(new WebPageContext(viewContext.HttpContext, null, null), writer, startPage);
            }
        }
    }

    public partial class WebHost
    {
        private static readonly object Rendering = new object();
        private static ModuleViewEngine _viewEngine;

        /// <summary>Renders a page or partial by its virtual path, with the model, to text.</summary>
        public string Render(Context context, string virtualPath, object model = null)
        {
            return Run(context, "Page", "Index", controllerContext =>
            {
                var view = ViewEngines.Engines.FindPartialView(controllerContext, virtualPath).View ?? throw new InvalidOperationException(virtualPath + " not found.");
                var output = controllerContext.HttpContext.Response.Output;
                view.Render(new ViewContext(controllerContext, view, new ViewDataDictionary(model), new TempDataDictionary(), output), output);
            }, new PageController());
        }

        /// <summary>Runs the controller's action, built by the context's container, and renders its result to text.</summary>
        public string Render<TController>(Context context, string action) where TController : Controller
        {
            var controller = Unity.UnityContainerExtensions.Resolve<TController>(context.Container);
            var name = typeof(TController).Name;
            return Run(context, name.Substring(0, name.Length - "Controller".Length), action,
                       controllerContext => ((ActionResult)typeof(TController).GetMethod(action, Type.EmptyTypes).Invoke(controller, null)).ExecuteResult(controllerContext), controller);
        }

        private string Run(Context context, string controllerName, string action, Action<ControllerContext> render, ControllerBase controller)
        {
            lock (Rendering)
            {
                if (_viewEngine == null)
                {
                    AppDomain.CurrentDomain.SetData(".appVPath", "/");
                    DisplayModeProvider.Instance.Modes.RemoveAt(0);
                    ViewEngines.Engines.Clear();
                    ViewEngines.Engines.Add(_viewEngine = new ModuleViewEngine(_moduleFolder));
                    RouteTable.Routes.MapRoute("Area", "{area}/{controller}/{action}");
                }
                var url = "http://localhost/" + "WW/" + controllerName + "/" + action;
                HttpContext.Current = new HttpContext(new HttpRequest("", url, ""), new HttpResponse(new StringWriter()));
                var output = new StringWriter();
                var routeData = new RouteData();
                routeData.Values["area"] = "WW";
                routeData.Values["controller"] = controllerName;
                routeData.Values["action"] = action;
                routeData.DataTokens["area"] = "WW";
                var controllerContext = new ControllerContext(new RequestContext(new PageHttpContext(url, output), routeData), controller);
                controller.ControllerContext = controllerContext;
                render(controllerContext);
                HttpContext.Current = null;
                return output.ToString();
            }
        }

        private class PageController : Controller { }
    }

    /// <summary>A GET request of the page, whose response is written to the given writer.</summary>
    internal class PageHttpContext : HttpContextBase
    {
        private readonly IDictionary _items = new Hashtable();
        private readonly HttpRequestBase _request;
        private readonly HttpResponseBase _response;

        public PageHttpContext(string url, TextWriter output)
        {
            _request = new PageRequest(new Uri(url));
            _response = new PageResponse(output);
        }

        public override IDictionary Items => _items;
        public override HttpRequestBase Request => _request;
        public override HttpResponseBase Response => _response;
        /// <summary>
        /// Every request runs under an unnamed identity with no roles, where the ERP site's
        /// requests carry the signed-in user.
        /// </summary>
        public override IPrincipal User { get; set; } = new GenericPrincipal(new GenericIdentity(""), new string[0]);
        public override object GetService(Type serviceType) => null;

        private class PageRequest : HttpRequestBase
        {
            private readonly Uri _url;
            public PageRequest(Uri url) { _url = url; }
            public override Uri Url => _url;
            public override string RawUrl => _url.PathAndQuery;
            public override string Path => _url.AbsolutePath;
            public override string FilePath => _url.AbsolutePath;
            public override string ApplicationPath => "/";
            public override string AppRelativeCurrentExecutionFilePath => "~" + _url.AbsolutePath;
            public override string PathInfo => string.Empty;
            public override string HttpMethod => "GET";
            public override bool IsLocal => true;
            /// <summary>
            /// Headers, server variables, query string, form and cookies are always empty, whatever
            /// a request on the ERP site would carry.
            /// </summary>
            public override NameValueCollection Headers { get; } = new NameValueCollection();
            public override NameValueCollection ServerVariables { get; } = new NameValueCollection();
            public override NameValueCollection QueryString { get; } = new NameValueCollection();
            public override NameValueCollection Form { get; } = new NameValueCollection();
            public override HttpCookieCollection Cookies { get; } = new HttpCookieCollection();
        }

        private class PageResponse : HttpResponseBase
        {
            private readonly TextWriter _output;
            public PageResponse(TextWriter output) { _output = output; }
            public override TextWriter Output => _output;
            /// <summary>
            /// Returns the path unchanged, where ASP.NET's HttpResponse inserts the session id for
            /// cookieless sessions.
            /// </summary>
            public override string ApplyAppPathModifier(string virtualPath) => virtualPath;
            public override HttpCookieCollection Cookies { get; } = new HttpCookieCollection();
            public override void Write(string s) => _output.Write(s);
        }
    }
}
