namespace Aldevel.DynamicsPlugins
{
    /// <summary>
    /// Holds many of the constants related to handling Aldevel configurations in Dynamics 365.
    /// </summary>
    public class ConfigurationConstants
    {
        /// <summary>
        /// The default platform URL. Will be used if empty or null in a Aldevel configuration entry.
        /// </summary>
        public const string DEFAULT_PLATFORM_URL = "https://platform.cloud.aldevel.com/";
        /// <summary>
        /// The default analytics URL. Will be used if empty or null in a Aldevel configuration entry.
        /// </summary>
        public const string DEFAULT_ANALYTICS_URL = "https://usageanalytics.aldevel.com/";

        /// <summary>
        /// The logical name for the Aldevel configuration API key attribute.
        /// </summary>
        public const string API_KEY_CONFIGURATION_FIELD_NAME = "aldevel_configurationapikey";
        /// <summary>
        /// The logical name for the Aldevel configuration field mapping attribute.
        /// </summary>
        public const string FIELD_MAP_CONFIGURATION_FIELD_NAME = "aldevel_configurationfieldmap";
        /// <summary>
        /// The logical name for the Aldevel configuration Name attribute.
        /// </summary>
        public const string NAME_CONFIGURATION_FIELD_NAME = "aldevel_name";
        /// <summary>
        /// The logical name for the Aldevel configuration platform URL attribute.
        /// </summary>
        public const string PLATFORM_URL_CONFIGURATION_FIELD_NAME = "aldevel_configurationplatformurl";
        /// <summary>
        /// The logical name for the Aldevel configuration usage analytics URL attribute.
        /// </summary>
        public const string USAGE_ANALYTICS_URL_CONFIGURATION_FIELD_NAME = "aldevel_configurationusageanalyticsurl";
        /// <summary>
        /// The logical name for the Aldevel configuration organization ID attribute.
        /// </summary>
        public const string ORGANIZATION_ID_CONFIGURATION_FIELD_NAME = "aldevel_configurationorganizationid";
        /// <summary>
        /// The logical name for the Aldevel configuration search page attachment ID attribute.
        /// </summary>
        public const string SEARCH_PAGE_ATTACHMENT_ID_CONFIGURATION_FIELD_NAME = "aldevel_mainsearchpageattachmentid";
        /// <summary>
        /// The logical name for the Aldevel configuration interface editor CDN URL attribute.
        /// </summary>
        public const string INTERFACE_EDITOR_CDN_URL_CONFIGURATION_FIELD_NAME = "aldevel_configurationinterfaceeditorurl";
    }
}
