// Stand-in for the ERP web host's common library (Sage.CA.SBS.ERP.Sage300.Common): the context, messages
// and exceptions that the module uses. The host itself cannot be had here.
using System;
using System.Collections.Generic;
using Unity;

namespace Sage.CA.SBS.ERP.Sage300.Common.Models
{
    /// <summary>The request's context: one per user and company, made by the host.</summary>
    public class Context
    {
        public IUnityContainer Container { get; set; }
        public Guid TenantId { get; set; }
        public string ApplicationUserId { get; set; }
        public string Company { get; set; }
    }

    public enum Priority { Error, Warning, Message }

    public class EntityError
    {
        public string Message { get; set; }
        public Priority Priority { get; set; }
    }
}

namespace Sage.CA.SBS.ERP.Sage300.Common.Exceptions
{
    using Sage.CA.SBS.ERP.Sage300.Common.Models;

    public class BusinessException : Exception
    {
        public List<EntityError> Errors { get; }

        public BusinessException(string message, List<EntityError> errors) : this(message, null, errors) { }

        public BusinessException(string message, Exception innerException, List<EntityError> errors) : base(message, innerException)
        {
            Errors = errors ?? new List<EntityError>();
        }
    }
}

namespace Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Landlord
{
    /// <summary>Gives each tenant's shared data directory.</summary>
    public interface ILandlordRepository
    {
        string GetSharedDirectory(Guid tenantId);
    }

    /// <summary>Stand-in for the host's landlord database: tenant id to shared data directory.</summary>
    public class LandlordRepository : Dictionary<Guid, string>, ILandlordRepository
    {
        public string GetSharedDirectory(Guid tenantId) => this[tenantId];
    }
}
