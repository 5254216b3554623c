// Stand-in for System.Web.Optimization, which no registry serves: Scripts.Render writes a script element per bundle.
using System.Linq;
using System.Web;

namespace System.Web.Optimization
{
    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return new HtmlString(string.Concat(paths.Select(p => "<script src=\"" + VirtualPathUtility.ToAbsolute(p) + "\"></script>\r\n")));
        }
    }
}
