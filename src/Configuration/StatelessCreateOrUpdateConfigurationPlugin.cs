/*
 * Turns a request's input parameters into a configuration and stores it. Execute pulls the
 * execution context, an organization service for the calling user and the tracing service from the
 * provider. It then hands the work to the base class's Execute as a delegate, together with those
 * services. The delegate reads five string inputs, builds a Configuration from them and passes it
 * to the handler's UpdateConfiguration.
 */
using Aldevel.DynamicsPlugins.Utilities;
using Microsoft.Xrm.Sdk;
using System;
using System.Linq.Expressions;

namespace Aldevel.DynamicsPlugins.Configuration
{
    public class StatelessCreateOrUpdateConfigurationPlugin : AbstractPlugin
    {
        public void Execute(IServiceProvider p_ServiceProvider, IEntityConfigurationHandler p_EntityConfigurationHandler)
        {
            Precondition.NotNull(p_ServiceProvider, () => () => p_ServiceProvider);
            Precondition.NotNull(p_EntityConfigurationHandler, () => () => p_EntityConfigurationHandler);

            var context = (IPluginExecutionContext) p_ServiceProvider.GetService(typeof(IPluginExecutionContext));
            var serviceFactory = (IOrganizationServiceFactory) p_ServiceProvider.GetService(typeof(IOrganizationServiceFactory));
            // The service runs as context.UserId, the user who triggered the request, so the
            // record is read and written with that user's permissions.
            var service = serviceFactory.CreateOrganizationService(context.UserId);
            var tracingService = (ITracingService) p_ServiceProvider.GetService(typeof(ITracingService));

            Execute(() =>
            {
                // Inputs that are not supplied fall back to "", which UpdateConfiguration treats
                // as unset and skips, so a request may update just some settings while the other
                // stored settings remain.
                var organizationId = GetStringInputParameterOrDefault(context,
                    CreateOrUpdateConfigurationPlugin.ORGANIZATION_ID_INPUT_PARAMETER_NAME, "");

                var apiKey = GetStringInputParameterOrDefault(context,
                    CreateOrUpdateConfigurationPlugin.API_KEY_INPUT_PARAMETER_NAME, "");

                var platformUrl = GetStringInputParameterOrDefault(context,
                    CreateOrUpdateConfigurationPlugin.PLATFORM_URL_INPUT_PARAMETER_NAME, "");

                var analyticsUrl = GetStringInputParameterOrDefault(context,
                    CreateOrUpdateConfigurationPlugin.USAGE_ANALYTICS_URL_INPUT_PARAMETER_NAME, "");

                var searchPageAttachmentId = GetStringInputParameterOrDefault(context,
                    CreateOrUpdateConfigurationPlugin.DEFAULT_SEARCH_PAGE_ID_INPUT_PARAMETER_NAME, "");

                var configuration = new Configuration
                {
                    ApiKey = apiKey,
                    OrganizationId = organizationId,
                    CloudPlatformUri = platformUrl,
                    UsageAnalyticsUri = analyticsUrl,
                    DefaultSearchPageId = searchPageAttachmentId
                };

                p_EntityConfigurationHandler.UpdateConfiguration(service, tracingService, configuration);
            }, service, tracingService);
        }
    }
}
