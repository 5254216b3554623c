// Stand-in for the ERP's business entity session and views: reads a JSON data file of the ERP
// ({"Version", "Applications": [...], "Views": {"AS0003": {"Fields": {name: id}, "Records": [{name: value}]}}}).
// The ERP's own licence check always answers false.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sage.CA.SBS.ERP.Sage300.Common.Models;

namespace Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity
{
    public class ActiveApplication
    {
        public string Selector { get; set; }
        public string AppVersion { get; set; }
        public int DataLevel { get; set; }
        public bool IsInstalled { get; set; }
    }

    public interface IBusinessEntitySession
    {
        Version GetVersion { get; }
        bool IsLicenseOk(string application, string version);
        IEnumerable<ActiveApplication> GetActiveApplications();
        IBusinessEntity OpenView(string viewId, IBusinessEntitySession session, string repositoryName, Context context, bool cache);
        void RemoveViewFromCache(string viewId, string repositoryName, bool cache);
    }

    public interface IBusinessEntity
    {
        void Init();
        void Browse(string filter, bool ascending);
        bool Fetch(bool lockRecord);
        EntityFields Fields { get; }
    }

    public class EntityField
    {
        public object Value { get; set; }
    }

    public class EntityFields
    {
        private readonly JObject _names;
        internal JObject Record;

        internal EntityFields(JObject names) { _names = names; }

        public EntityField FieldByName(string name) => new EntityField { Value = (Record?[name] as JValue)?.Value ?? string.Empty };

        public EntityField FieldByID(int id) => FieldByName(_names.Properties().First(p => (int)p.Value == id).Name);
    }

    /// <summary>The ERP data file, as the session and the maker's library stand-in read it.</summary>
    public static class ErpData
    {
        /// <summary>The data file of the session opened last.</summary>
        public static JObject Current { get; private set; }

        public static JObject Load(string path) => Current = JObject.Parse(File.ReadAllText(path));

        public static IEnumerable<JObject> Records(string viewId) => (Current?["Views"]?[viewId]?["Records"] as JArray)?.Cast<JObject>() ?? Enumerable.Empty<JObject>();
    }

    public class BusinessEntitySession : IBusinessEntitySession
    {
        private readonly JObject _data;

        public BusinessEntitySession(string dataFile) { _data = ErpData.Load(dataFile); }

        public Version GetVersion => Version.Parse((string)_data["Version"]);

        public bool IsLicenseOk(string application, string version) => false;

        public IEnumerable<ActiveApplication> GetActiveApplications() => _data["Applications"].ToObject<List<ActiveApplication>>();

        /// <summary>
        /// Ignores session, repositoryName, context and cache and builds a new view on every call,
        /// where the ERP's session can hand back a cached view.
        /// </summary>
        public IBusinessEntity OpenView(string viewId, IBusinessEntitySession session, string repositoryName, Context context, bool cache)
        {
            var view = _data["Views"]?[viewId.Trim()] ?? throw new InvalidOperationException("View " + viewId.Trim() + " not found.");
            return new BusinessEntity((JObject)view);
        }

        /// <summary>
        /// Empty, since this stub caches no views, while the ERP's session drops the view from its
        /// cache.
        /// </summary>
        public void RemoveViewFromCache(string viewId, string repositoryName, bool cache) { }
    }

    public class BusinessEntity : IBusinessEntity
    {
        private readonly JObject _view;
        private IEnumerator<JObject> _records;

        public BusinessEntity(JObject view)
        {
            _view = view;
            Fields = new EntityFields((JObject)view["Fields"]);
        }

        public EntityFields Fields { get; }

        public void Init() { Fields.Record = null; }

        /// <summary>Filters are "" or "FIELD = value [AND FIELD = value ...]"; values may be quoted.</summary>
        public void Browse(string filter, bool ascending)
        {
            // Only equality terms joined by AND are understood, where the ERP's filters also take
            // other comparisons and OR. A term without '=' throws IndexOutOfRangeException.
            var terms = (filter ?? "").Split(new[] { " AND " }, StringSplitOptions.RemoveEmptyEntries)
                                      .Select(t => t.Split(new[] { '=' }, 2))
                                      .Select(p => new { Name = p[0].Trim(), Value = p[1].Trim().Trim('"', '\'') }).ToList();
            var records = ((JArray)_view["Records"]).Cast<JObject>()
                            .Where(r => terms.All(t => string.Equals(r[t.Name]?.ToString().Trim(), t.Value, StringComparison.OrdinalIgnoreCase)));
            if (!ascending)
            {
                records = records.Reverse();
            }
            _records = records.ToList().GetEnumerator();
        }

        /// <summary>
        /// lockRecord is ignored, so no record is ever locked, unlike the ERP's views, which lock
        /// the fetched record when it is true.
        /// </summary>
        public bool Fetch(bool lockRecord)
        {
            var found = _records != null && _records.MoveNext();
            Fields.Record = found ? _records.Current : null;
            return found;
        }
    }
}
