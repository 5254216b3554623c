using Sage.CA.SBS.ERP.Sage300.Common.Models;

namespace LansaTra.WW.Web.Areas.WW.Models
{
    /// <summary>The Audit Report screen's model: the report and the user's access to the screen.</summary>
    public class AuditReportViewModel<T>
    {
        public T Data { get; set; }
        public UserAccess UserAccess { get; set; }
    }
}
