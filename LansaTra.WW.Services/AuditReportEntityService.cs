/*
 * Forwards audit report requests (settings, report generation and per-key user preferences) to
 * IAuditReportEntity<T>. Each method resolves the entity, passes its arguments on unchanged and
 * returns the result, and the using block disposes the entity afterwards, including when the call
 * throws.
 */
#region Using Directives

using Sage.CA.SBS.ERP.Sage300.Common.Models;
using LansaTra.WW.Interfaces.BusinessRepository;
using LansaTra.WW.Interfaces.Services;
using LansaTra.WW.Models;
using LansaTra.WW.Models.Enums;

#endregion Using Directives

namespace LansaTra.WW.Services
{
    public class AuditReportEntityService<T> : Sage.CA.SBS.ERP.Sage300.Common.Services.Base.FlatService<T, IAuditReportEntity<T>>, IAuditReportService<T> where T : AuditReport, new()
    {
        public AuditReportEntityService(Context context) : base(context) { }



        public GeneralSettings GetSettings()
        {
            using (var Entity = Resolve<IAuditReportEntity<T>>())
            {
                return Entity.GetSettings();
            }
        }
		/// <summary>
		/// The model carries the report input and the entity returns a T as the result; whether
		/// that is the same instance is up to the entity.
		/// </summary>
		public T GenerateReport(T model)
		{
			using (var Entity = Resolve<IAuditReportEntity<T>>())
			{
				return Entity.GenerateReport(model);
			}
		}

		public T GetUserPreferences(string key)
		{
			using (var Entity = Resolve<IAuditReportEntity<T>>())
			{
				return Entity.GetUserPreferences(key);
			}
		}

		public bool SaveUserPreferences(string key, T model)
		{
			using (var Entity = Resolve<IAuditReportEntity<T>>())
			{
				return Entity.SaveUserPreferences(key, model);
			}
		}

		public bool ClearUserPreferences(string key)
		{
			using (var Entity = Resolve<IAuditReportEntity<T>>())
			{
				return Entity.ClearUserPreferences(key);
			}
		}
	}
}
