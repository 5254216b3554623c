// Stand-in for the maker's library LansaTra.AccpacAPI and its AccpacCOMAPI views. IniFile reads INI files
// through ini-parser-netstandard; ModSecurity's values are Base64 of UTF-8 text (a stand-in for the
// maker's cipher); AccpacUser signs in against the users of the ERP data file (sign-in stand-in); License
// is a licence stand-in that always refuses; AccpacLink opens views of the ERP data file.
using System;
using System.Linq;
using System.Text;
using IniParser;
using IniParser.Model;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity;

namespace LansaTra.AccpacAPI
{
    public class IniFile
    {
        private readonly IniData _data;

        public IniFile(string path)
        {
            _data = new FileIniDataParser().ReadFile(path);
        }

        /// <summary>The value, or "" when the section or key is missing.</summary>
        public string IniReadValue(string section, string key)
        {
            return _data.Sections.ContainsSection(section) ? _data[section][key] ?? string.Empty : string.Empty;
        }

        /// <summary>The section's key names, or null when there is no such section.</summary>
        public string[] GetEntryNames(string section)
        {
            return _data.Sections.ContainsSection(section) ? _data[section].Select(k => k.KeyName).ToArray() : null;
        }
    }

    public static class ModSecurity
    {
        public static string Decrypt(string value) => Encoding.UTF8.GetString(Convert.FromBase64String(value.Trim()));
    }

    public static class AccpacUser
    {
        /// <summary>0 when the user and password match a user of the ERP data file, else 1.</summary>
        public static int Validate(string userId, string password)
        {
            return ErpData.Records("AS0003").Any(u => string.Equals((string)u["USERID"], userId, StringComparison.OrdinalIgnoreCase)
                                                      && (string)u["PASSWORD"] == password) ? 0 : 1;
        }
    }

    public class LicenseData
    {
        public string ProductCode { get; set; }
        public bool IsValid { get; set; }
    }

    public static class License
    {
        /// <summary>Licence stand-in: always refuses (no product code, not valid).</summary>
        public static LicenseData GetLicenseData(string sharedDataDirectory) => new LicenseData { ProductCode = string.Empty, IsValid = false };
    }

    public class AccpacLink
    {
        public AccpacDbLink CompanyDbLink { get; } = new AccpacDbLink();
    }

    public class AccpacDbLink
    {
        public void OpenView(string viewId, out AccpacCOMAPI.AccpacView view) => view = new AccpacCOMAPI.AccpacView(viewId);
    }
}

namespace AccpacCOMAPI
{
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;

    public class AccpacField
    {
        public dynamic Value { get; set; }
    }

    public class AccpacView
    {
        private readonly string _viewId;
        private JObject _record;

        public AccpacView(string viewId) { _viewId = viewId; }

        public bool GoTop() => (_record = ErpData.Records(_viewId).FirstOrDefault()) != null;

        public IDictionary<string, AccpacField> Fields =>
            _record.Properties().ToDictionary(p => p.Name, p => new AccpacField { Value = ((JValue)p.Value).Value });

        public void Close() { _record = null; }
    }
}
