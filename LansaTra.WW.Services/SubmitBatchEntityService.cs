/*
 * Service facade for batch submission, its settings and its user preferences. It forwards each
 * call to ISubmitBatchEntity<T> inside a using block that disposes the entity when the call ends.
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
    public class SubmitBatchEntityService<T> : Sage.CA.SBS.ERP.Sage300.Common.Services.Base.FlatService<T, ISubmitBatchEntity<T>>, ISubmitBatchService<T> where T : SubmitBatch, new()
    {
        public SubmitBatchEntityService(Context context) : base(context) { }



        public GeneralSettings GetSettings()
        {
            using (var Entity = Resolve<ISubmitBatchEntity<T>>())
            {
                return Entity.GetSettings();
            }
        }
		public T Submit(T model)
		{
			using (var Entity = Resolve<ISubmitBatchEntity<T>>())
			{
				return Entity.Submit(model);
			}
		}

		/// <summary>
		/// Unlike the approval console and audit report services, these preference methods take no
		/// key argument, so the entity alone decides which preferences are read, saved or cleared.
		/// </summary>
		public T GetUserPreferences()
		{
			using (var Entity = Resolve<ISubmitBatchEntity<T>>())
			{
				return Entity.GetUserPreferences();
			}
		}

		public bool SaveUserPreferences(T model)
		{
			using (var Entity = Resolve<ISubmitBatchEntity<T>>())
			{
				return Entity.SaveUserPreferences(model);
			}
		}

		public bool ClearUserPreferences()
		{
			using (var Entity = Resolve<ISubmitBatchEntity<T>>())
			{
				return Entity.ClearUserPreferences();
			}
		}
	}
}
