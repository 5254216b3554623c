/*
 * Exposes approval console operations (settings, batch data, saving, approving and returning a
 * batch, and per-key user preferences) as a service layer over IApprovalConsoleEntity<T>. Every
 * method resolves the entity through the FlatService base Resolve, passes its arguments on
 * unchanged and returns the entity's result. The using block disposes the entity even when the
 * call throws, so the service keeps no entity between calls and adds no checks of its own.
 */
#region Using Directives

using Sage.CA.SBS.ERP.Sage300.Common.Models;
using LansaTra.WW.Interfaces.BusinessRepository;
using LansaTra.WW.Interfaces.Services;
using LansaTra.WW.Models;
using LansaTra.WW.Models.Enums;
using System.Collections.Generic;

#endregion Using Directives

namespace LansaTra.WW.Services
{
    public class ApprovalConsoleEntityService<T> : Sage.CA.SBS.ERP.Sage300.Common.Services.Base.FlatService<T, IApprovalConsoleEntity<T>>, IApprovalConsoleService<T> where T : ApprovalConsole, new()
    {
        public ApprovalConsoleEntityService(Context context) : base(context) { }



        public GeneralSettings GetSettings()
        {
            using (var Entity = Resolve<IApprovalConsoleEntity<T>>())
            {
                return Entity.GetSettings();
            }
        }


        public T GetData()
        {
            using (var Entity = Resolve<IApprovalConsoleEntity<T>>())
            {
                return Entity.GetData();
            }
        }

        /// <summary>
        /// The entries list is passed through as given, so how a null or empty list is treated is
        /// decided by the entity.
        /// </summary>
        public T SaveBatch(T model, string orgId, decimal batchNumber, List<ModifiedEntry> entries)
		{
			using (var Entity = Resolve<IApprovalConsoleEntity<T>>())
			{
				return Entity.SaveBatch(model, orgId, batchNumber, entries);
			}
		}

		public T ApproveBatch(T model, string orgId, decimal batchNumber)
		{
			using (var Entity = Resolve<IApprovalConsoleEntity<T>>())
			{
				return Entity.ApproveBatch(model, orgId, batchNumber);
			}
		}
		/// <summary>
		/// returnToLevel and comments reach the entity with no range or null checks here.
		/// </summary>
		public T ReturnBatch(T model, string orgId, decimal batchNumber, int returnToLevel, string comments)
		{
			using (var Entity = Resolve<IApprovalConsoleEntity<T>>())
			{
				return Entity.ReturnBatch(model, orgId, batchNumber, returnToLevel, comments);
			}
		}

		/// <summary>
		/// The same key string ties GetUserPreferences, SaveUserPreferences and
		/// ClearUserPreferences to one stored preference set.
		/// </summary>
		public T GetUserPreferences(string key)
		{
			using (var Entity = Resolve<IApprovalConsoleEntity<T>>())
			{
				return Entity.GetUserPreferences(key);
			}
		}

		public bool SaveUserPreferences(string key, T model)
		{
			using (var Entity = Resolve<IApprovalConsoleEntity<T>>())
			{
				return Entity.SaveUserPreferences(key, model);
			}
		}

		public bool ClearUserPreferences(string key)
		{
			using (var Entity = Resolve<IApprovalConsoleEntity<T>>())
			{
				return Entity.ClearUserPreferences(key);
			}
		}
    }
}
