using System.Web.Mvc;
using LansaTra.WW.Interfaces.Services;
using LansaTra.WW.Models;
using LansaTra.WW.Web.Areas.WW.Models;
using Sage.CA.SBS.ERP.Sage300.Common.Models;

namespace LansaTra.WW.Web.Areas.WW.Controllers
{
    /// <summary>Starts the Audit Report screen.</summary>
    public class AuditReportController : Controller
    {
        public const string PreferencesKey = "AuditReport";
        private readonly IAuditReportService<AuditReport> _service;

        public AuditReportController(IAuditReportService<AuditReport> service)
        {
            _service = service;
        }

        /// <summary>The screen with the user's saved report settings, else a new report with its defaults.</summary>
        public ActionResult Index()
        {
            return View(new AuditReportViewModel<AuditReport> { Data = _service.GetUserPreferences(PreferencesKey), UserAccess = new UserAccess() });
        }
    }
}
