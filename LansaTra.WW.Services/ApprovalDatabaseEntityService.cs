/*
 * Service facade over IApprovalDatabaseEntity<T> for license checks, general settings and payment
 * batch lookup. Each call resolves the entity, forwards the arguments and returns the entity's
 * result, and the using block disposes the entity even if the call throws.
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
    public class ApprovalDatabaseEntityService<T> : Sage.CA.SBS.ERP.Sage300.Common.Services.Base.FlatService<T, IApprovalDatabaseEntity<T>>, IApprovalDatabaseService<T> where T : ApprovalDatabase, new()
    {
        public ApprovalDatabaseEntityService(Context context) : base(context) { }



		public bool IsLicenseValid()
		{
			using (var Entity = Resolve<IApprovalDatabaseEntity<T>>())
			{
				return Entity.IsLicenseValid();
			}
		}
		/// <summary>
		/// Refresh defaults to false, so callers that leave it out pass false to the entity.
		/// </summary>
		public GeneralSettings GetSettings(bool Refresh = false)
        {
            using (var Entity = Resolve<IApprovalDatabaseEntity<T>>())
            {
                return Entity.GetSettings(Refresh);
            }
        }

		public T GetPaymentBatch(string orgId, decimal batchNumber, bool getEntries)
		{
			using (var Entity = Resolve<IApprovalDatabaseEntity<T>>())
			{
				return Entity.GetPaymentBatch(orgId, batchNumber, getEntries);
			}
		}
    }
}
