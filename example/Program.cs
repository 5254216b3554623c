using System;
using System.IO;
using System.Linq;
using System.Reflection;
using LansaTra.WW.Web.Areas.WW.Controllers;
using Newtonsoft.Json;
using Sage.CA.SBS.ERP.Sage300.Common.Exceptions;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Landlord;
using Sage.CA.SBS.ERP.Sage300.Common.Web;
using Unity;

/// <summary>
/// Does the ERP web site's part: loads the module into a Unity container, makes the context of a user and
/// company, then renders a page or calls a service method.
/// Usage: Example USER COMPANY page VIRTUAL-PATH
///        Example USER COMPANY SERVICE-INTERFACE METHOD [ARGUMENT ...]   (arguments as JSON; strings as they are)
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var folder = AppDomain.CurrentDomain.BaseDirectory;
        var data = Path.Combine(folder, "data");
        var tenant = Guid.Empty;
        var host = new WebHost(folder, new BusinessEntitySession(Path.Combine(data, "erp.json")), new LandlordRepository { [tenant] = data });
        var context = host.CreateContext(tenant, args[0], args[1]);
        try
        {
            if (args[2] == "page")
            {
                Console.WriteLine(args[3] == "~/Areas/WW/Views/AuditReport/Index.cshtml" ? host.Render<AuditReportController>(context, "Index") : host.Render(context, args[3]));
                return 0;
            }
            var definition = Assembly.Load("LansaTra.WW.Interfaces").GetTypes().Single(t => t.Name == args[2] + "`1");
            var service = definition.MakeGenericType(definition.GetGenericArguments()[0].GetGenericParameterConstraints());
            var method = service.GetMethods().Single(m => m.Name == args[3] && m.GetParameters().Length >= args.Length - 4);
            var values = method.GetParameters().Select((p, i) => i + 4 >= args.Length ? Type.Missing
                                                             : p.ParameterType == typeof(string) ? args[i + 4] : JsonConvert.DeserializeObject(args[i + 4], p.ParameterType));
            var result = method.Invoke(context.Container.Resolve(service), values.ToArray());
            Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));
            return 0;
        }
        catch (TargetInvocationException ex) when (ex.InnerException is BusinessException business)
        {
            Console.WriteLine(business.Message);
            business.Errors.Where(e => e.Message != business.Message).ToList().ForEach(e => Console.WriteLine("  " + e.Message));
            return 1;
        }
    }
}
