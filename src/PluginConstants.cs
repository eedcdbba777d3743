using System;

namespace Aldevel.DynamicsPlugins
{
    /// <summary>
    /// Holds many of the constants used in the Aldevel Dynamics 365 plugins.
    /// </summary>
    public static class PluginConstants
    {
        #region aldevel Guid
        /// <summary>
        /// The logical name for the Aldevel configuration entity.
        /// </summary>
        public const string ALDEVEL_CONFIGURATION_ENTITY_NAME = "aldevel_configuration";
        /// <summary>
        /// The Aldevel configuration entity GUID.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public static Guid s_AldevelConfigurationGuid = Guid.Parse("{305b55a3-4dd7-406a-8924-c52de112a774}");
        #endregion

        /// <summary>
        /// The Aldevel API token endpoint URL, relative to the platform URL.
        /// </summary>
        public const string SEARCH_TOKEN_ENDPOINT = "rest/search/token";

        /// <summary>
        /// The name of the query parameter for an organization ID.
        /// </summary>
        public const string SEARCH_TOKEN_ORGANIZATION_ID_QUERY_PARAMETER = "organizationId";
    }
}
