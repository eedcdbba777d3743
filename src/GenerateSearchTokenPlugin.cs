using System;
using System.Net;
using Aldevel.DynamicsPlugins.Communication;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.SearchPages;
using Aldevel.DynamicsPlugins.Utilities;
using Microsoft.Xrm.Sdk;
using Newtonsoft.Json;

namespace Aldevel.DynamicsPlugins
{
    /// <summary>
    /// Defines a plugin that calls the Aldevel search token endpoint and retrieves a token valid for the current user.
    /// </summary>
    /// <seealso cref="IPlugin" />
    public class GenerateSearchTokenPlugin : IPlugin
    {
        #region consts
        /// <summary>
        /// The logical input parameter name for the search page ID.
        /// </summary>
        public const string ALDEVEL_SEARCH_PAGE_ID_ATTRIBUTE_NAME = "pageId";
        /// <summary>
        /// The logical output parameter name for the Aldevel search token.
        /// </summary>
        public const string ALDEVEL_SEARCH_TOKEN_ATTRIBUTE_NAME = "searchToken";
        /// <summary>
        /// The logical output parameter name for the usage analytics URL.
        /// </summary>
        public const string ALDEVEL_USAGE_ANALYTICS_URL_ATTRIBUTE_NAME = "usageAnalyticsUrl";
        /// <summary>
        /// The logical output parameter name for the platform URL.
        /// </summary>
        public const string ALDEVEL_PLATFORM_URL_ATTRIBUTE_NAME = "platformUrl";
        /// <summary>
        /// The logical output parameter name for the search page content.
        /// </summary>
        public const string ALDEVEL_SEARCH_PAGE_CONTENT_ATTRIBUTE_NAME = "content";
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GenerateSearchTokenPlugin"/> class.
        /// Enables the use of TLS 1.2.
        /// </summary>
        public GenerateSearchTokenPlugin()
        {
            // This sets the process-wide protocol and replaces any other enabled protocols, so
            // every outgoing connection in the same sandbox process is limited to TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Executes the plugin and adds the output parameters containing the platform url, usage analytics url and
        /// the Aldevel search token.
        /// </summary>
        /// <param name="p_ServiceProvider">The service provider.</param>
        public void Execute(IServiceProvider p_ServiceProvider)
        {
            // A fresh stateless instance and fresh collaborators are created per call, so no
            // request data lives on the plugin instance, which the platform may cache and share
            // between threads.
            var statelessGenerateSearchTokenPlugin = new StatelessGenerateSearchTokenPlugin();
            statelessGenerateSearchTokenPlugin.Execute(p_ServiceProvider, new WebSearchTokenRetriever(), new EntityConfigurationHandler(), new SearchPageRepository());
        }
    }
}
