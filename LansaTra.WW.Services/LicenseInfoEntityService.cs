/*
 * Returns system information by resolving ILicenseInfoEntity<T>, forwarding the call and disposing
 * the entity once the result is back.
 */
#region Using Directives

using Sage.CA.SBS.ERP.Sage300.Common.Models;
using Sage.CA.SBS.ERP.Sage300.Common.Utilities;
using LansaTra.WW.Interfaces.BusinessRepository;
using LansaTra.WW.Interfaces.Services;
using LansaTra.WW.Models;
using LansaTra.WW.Models.Enums;

#endregion

namespace LansaTra.WW.Services
{
    public class LicenseInfoEntityService<T> : Sage.CA.SBS.ERP.Sage300.Common.Services.Base.FlatService<T, ILicenseInfoEntity<T>>, ILicenseInfoService<T> where T : LicenseInfo, new()
    {
        public LicenseInfoEntityService(Context context) : base(context) { }


        /// <summary>
        /// The service keeps no copy of the SystemInfo, so each call resolves the entity and
        /// queries it again.
        /// </summary>
        public SystemInfo GetSystemInformation()
        {
            using (var Entity = Resolve<ILicenseInfoEntity<T>>())
            {
                return Entity.GetSystemInformation();
            }
        }
    }
}
