using System;
using Aldevel.DynamicsPlugins;
using Aldevel.DynamicsPlugins.Communication;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.SearchPages;
using Aldevel.DynamicsPlugins.Utilities.Uri;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.UsageAnalytics
{
    /// <summary>
    /// Defines a plugin transforming an entity identifier in part of a search page identifier.
    /// </summary>
    /// <seealso cref="IPlugin" />
    public class EntityInfoToPageViewPlugin : IPlugin
    {
        #region consts
        /// <summary>
        /// The logical input parameter name for the entity type name.
        /// </summary>
        public const string ENTITY_TYPE_NAME_INPUT_PARAMETER_NAME = "entityTypeName";
        /// <summary>
        /// The logical input parameter name for the entity ID.
        /// </summary>
        public const string ENTITY_ID_INPUT_PARAMETER_NAME = "entityId";
        /// <summary>
        /// The logical input parameter name indicating whether to renew the Aldevel search token.
        /// </summary>
        public const string RENEW_TOKEN_INPUT_PARAMETER_NAME = "renewToken";
        /// <summary>
        /// The logical output parameter name for search token.
        /// </summary>
        public const string SEARCH_TOKEN_OUTPUT_PARAMETER_NAME = "searchToken";
        /// <summary>
        /// The logical output parameter name for platform URL.
        /// </summary>
        public const string PLATFORM_URL_OUTPUT_PARAMETER_NAME = "platformUrl";
        /// <summary>
        /// The logical output parameter name for the usage anaytics URL.
        /// </summary>
        public const string USAGE_ANALYTICS_URL_OUTPUT_PARAMETER_NAME = "usageAnalyticsUrl";
        /// <summary>
        /// The logical output parameter name for the content ID query string value.
        /// </summary>
        public const string CONTENT_ID_QUERY_STRING_VALUE_OUTPUT_PARAMETER_NAME = "contentIdQueryStringValue";
        /// <summary>
        /// The logical output parameter name for the content type.
        /// </summary>
        public const string CONTENT_TYPE_OUTPUT_PARAMETER_NAME = "contentType";
        #endregion

        /// <summary>
        /// Executes the plugin logic.
        /// </summary>
        /// <param name="p_ServiceProvider">The p_ServiceProvider.</param>
        public void Execute(IServiceProvider p_ServiceProvider)
        {
            // Same per-call pattern as the search token plugin: no state is kept on the
            // platform-cached plugin instance.
            var statelessEntityInfoToPageViewPlugin = new StatelessEntityInfoToPageViewPlugin();
            // Unlike the search token plugin, this constructor does not set TLS 1.2 itself; it
            // relies on the process-wide setting made elsewhere.
            statelessEntityInfoToPageViewPlugin.Execute(p_ServiceProvider, new WebSearchTokenRetriever(), new EntityConfigurationHandler());
        }
    }
}
