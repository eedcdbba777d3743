/*
 * Serves as the IPlugin entry point. Each Execute builds a new stateless worker and a new handler,
 * so no retrieved configuration is kept between runs, and the constants name the request input
 * parameters that the worker reads.
 */
using Microsoft.Xrm.Sdk;
using System;

namespace Aldevel.DynamicsPlugins.Configuration
{
    public class CreateOrUpdateConfigurationPlugin : IPlugin
    {
        public const string PLATFORM_URL_INPUT_PARAMETER_NAME = "PlatformUrl";
        public const string USAGE_ANALYTICS_URL_INPUT_PARAMETER_NAME = "UsageAnalyticsUrl";
        public const string API_KEY_INPUT_PARAMETER_NAME = "ApiKey";
        public const string ORGANIZATION_ID_INPUT_PARAMETER_NAME = "OrganizationId";
        public const string DEFAULT_SEARCH_PAGE_ID_INPUT_PARAMETER_NAME = "DefaultSearchPageId";

        public void Execute(IServiceProvider p_ServiceProvider)
        {
            var plugin = new StatelessCreateOrUpdateConfigurationPlugin();
            plugin.Execute(p_ServiceProvider, new EntityConfigurationHandler());
        }
    }
}
