/*
 * Holds app-wide metadata, published through the static Current, and maps EnvironmentName to
 * environment-specific addresses. GetBaseServiceUri, GetMyGovRegistrationUri and
 * GetEmployerRegistrationUri each switch on the exact, case-sensitive name and fall back to a
 * default address for any unknown or null name. GetEnvironmentNameByUrl works the other way,
 * deriving a name from BaseServiceUri. GetIdentityProviderRedirectParams picks the identity
 * provider value, using an internal one only outside production when the bypass flag is set.
 */
using System;

using Serilog;
using Serilog.Core;
using Serilog.Events;

using Employment.Mobile.SystemPortable.Extensions;

namespace Employment.Mobile.SystemPortable.Models
{
    public class AppMetaData
    {
        private string _jobActiveUrl = null;
        private bool _isMock = false;

        public static AppMetaData Current { get; set; }
        public bool UpdatedSettings { get; set; }
        public string AppDatabaseName { get; set; }
        public string JobActiveUrl
        {
            get
            {
                // A null or empty value is replaced by a default host on first read and stored, so
                // the getter never returns empty.
                if (string.IsNullOrEmpty(_jobActiveUrl))
                {
                    _jobActiveUrl = "jobactive.gov.au";
                }

                return _jobActiveUrl;
            }
            set => _jobActiveUrl = value;
        }
        public ClientOperatingSystem OS { get; set; }
        public string OSVersion { get; set; }
        public string Device { get; set; }
        public string AppId { get; set; }
        public string ApplicationVersion { get; set; }
        public string ApplicationVersionForHydra { get => string.Format("{0}.0", ApplicationVersion); }
        public string ReleaseVersion { get; set; }
        public string AppName { get; set; }
        public string BaseServiceUri { get; set; }
        public string BaseFilePath { get; set; }
        public bool BypassMyGov { get; set; }
        public string FileAuthority { get; set; }
        public bool IsProduction { get; set; }
        public string DeviceToken { get; set; }
        public string EnvironmentName { get; set; }
        public bool LogExceptions { get; set; }
        public bool CrashReporting { get; set; }
        public bool UseSystemHttpClient { get; set; }
        public bool IsDataMocking
        {
            get => _isMock;
            set => _isMock = value;
        }
        /// <summary>
        /// Reads the static Current rather than this instance, so the result depends on whichever
        /// object is published there. It is false when Current is null.
        /// </summary>
        public bool UseLegacyDateTimeFormat => Current?.AppName == "Supervisor";

        public string GetBaseServiceUri()
        {
            // Case-sensitive match: "dev" in lower case falls through to the default address.
            switch (EnvironmentName)
            {
                case "DEV":
                    return "https://jobseekermobile.idc.hosts.devnetwork/dev/rest/api/";
                case "DEVX":
                    return "https://jobseekermobile.idc.hosts.devxnetwork/devx/rest/api/";
                case "DEVFIX":
                    return "https://jobseekermobile.idc.hosts.devfixnetwork/devfix/rest/api/";
                case "TEST":
                    return "https://jobseekermobile.idc.hosts.testnetwork/test/rest/api/";
                case "TESTX":
                    return "https://jobseekermobile.idc.hosts.testfixnetwork/etestfix/rest/api/";
                case "TESTFIX":
                    return "https://jobseekermobile.idc.hosts.testfixnetwork/testfix/rest/api/";
                case "PRE-PROD":
                    return "https://jobseekermobile.idc.hosts.pprodnetwork/pprod/rest/api/";
                default:
                    return "https://ecsn.gov.au/rest/api/";
            }
        }
        public string GetMyGovRegistrationUri()
        {
            switch (EnvironmentName)
            {
                case "DEV":
                    return "https://test.my.gov.au/EnrolService/enrolService.htm?_flowId=mgv2-enrolment-mg-flow&_flowExecutionKey=e4s1";
                case "DEVX":
                    return "https://test.my.gov.au/EnrolService/enrolService.htm?_flowId=mgv2-enrolment-mg-flow&_flowExecutionKey=e4s1";
                case "DEVFIX":
                    return "https://test.my.gov.au/EnrolService/enrolService.htm?_flowId=mgv2-enrolment-mg-flow&_flowExecutionKey=e4s1";
                case "TEST":
                    return "https://test.my.gov.au/EnrolService/enrolService.htm?_flowId=mgv2-enrolment-mg-flow&_flowExecutionKey=e1s1";
                case "TESTX":
                    return "https://test.my.gov.au/EnrolService/enrolService.htm?_flowId=mgv2-enrolment-mg-flow&_flowExecutionKey=e1s1";
                case "TESTFIX":
                    return "https://test.my.gov.au/EnrolService/enrolService.htm?_flowId=mgv2-enrolment-mg-flow&_flowExecutionKey=e3s1";
                case "PRE-PROD":
                    return "https://test.my.gov.au/EnrolService/enrolService.htm?_flowId=mgv2-enrolment-mg-flow&_flowExecutionKey=e5s1";
                default:
                    return "https://my.gov.au/EnrolService/enrolService.htm?_flowId=mgv2-enrolment-mg-flow&_flowExecutionKey=e1s1";
            }
        }
        public string GetEmployerRegistrationUri()
        {
            switch (EnvironmentName)
            {
                case "DEV":
                    return "https://jobsearch.idc.hosts.devnetwork/employers/registration";
                case "DEVX":
                    return "https://jobsearch.idc.hosts.devfixnetwork/employers/registration";
                case "TEST":
                    return "https://jobsearch.idc.hosts.testnetwork/employers/registration";
                case "TESTX":
                    return "https://jobsearch.idc.hosts.testxnetwork/employers/registration";
                case "TESTFIX":
                    return "https://jobsearch.idc.hosts.testfixnetwork/employers/registration";
                case "PRE-PROD":
                    return "https://jobsearch.idc.hosts.pprodnetwork/employers/registration";
                default:
                    return "https://jobsearch.gov.au/employers/registration";
            }
        }
        public string GetEnvironmentNameByUrl()
        {
            string environmentName = string.Empty;
            // Requires BaseServiceUri to be set; the Contains calls are ordinal and
            // case-sensitive. An address containing the default host gives an empty name.
            if (!BaseServiceUri.Contains("ecsn.gov.au"))
            {
                // Order matters: the "testfixnetwork/etestfix" check must come before
                // "testfixnetwork", or TESTX addresses would be reported as TESTFIX. An
                // unrecognised address gives an empty string.
                if (BaseServiceUri.Contains("devnetwork"))
                    environmentName = "DEV";
                else if (BaseServiceUri.Contains("devxnetwork"))
                    environmentName = "DEVX";
                else if (BaseServiceUri.Contains("devfixnetwork"))
                    environmentName = "DEVFIX";
                else if (BaseServiceUri.Contains("testnetwork"))
                    environmentName = "TEST";
                else if (BaseServiceUri.Contains("testfixnetwork/etestfix"))
                    environmentName = "TESTX";
                else if (BaseServiceUri.Contains("testfixnetwork"))
                    environmentName = "TESTFIX";
                else if (BaseServiceUri.Contains("pprodnetwork"))
                    environmentName = "PRE-PROD";
                else
                    environmentName = string.Empty;
            }
            return environmentName;
        }

        string GetInternalEnvironmentNameForSTS()
        {
            // Upper-cased first, so unlike the public getters, case does not matter here. A null
            // EnvironmentName throws.
            switch (EnvironmentName.ToUpper())
            {
                case "DEV":
                case "DEVFIX":
                case "DEVX":
                    return "dev";
                case "TEST":
                case "TESTX":
                case "TESTFIX":
                    return "test";
                case "PRE-PROD":
                    return "pprod";
                default:
                    return "";
            }
        }
        public string GetIdentityProviderRedirectParams()
        {
            // The internal value is used only when not in production and the bypass flag is set.
            // For example, TESTFIX with bypass on gives the internal prefix followed by "test". In
            // every other case the fixed public provider value is returned.
            if (!IsProduction && BypassMyGov)
            {
                return "urn:sts:jobsearchinternal:" + GetInternalEnvironmentNameForSTS();
            }
            return "urn:sts:mopry";
        }
    }
}
