// Stand-in for the ERP's common resources (Sage.CA.SBS.ERP.Sage300.Common.Resources.CommonResx): the texts the module uses.
namespace Sage.CA.SBS.ERP.Sage300.Common.Resources
{
    public static class CommonResx
    {
        public static string Select => "Select";
        public static string ProcessFailedMessage => "The process failed.";
        public static string SaveSettings => "Save Settings";
        public static string ClearSavedSettings => "Clear Saved Settings";
        public static string From => "From";
        public static string To => "To";
        public static string Print => "Print";
    }
}

namespace Sage.CA.SBS.ERP.Sage300.Common.Models
{
    /// <summary>The user's rights on a screen, as the host gives them to the options menu.</summary>
    public class UserAccess
    {
    }
}
