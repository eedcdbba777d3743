/*
 * Turns a Dynamics record's type name and id into the values a usage analytics page view needs:
 * the platform and analytics URLs, a content id query string and the content type, plus a fresh
 * search token when asked. Execute checks its arguments and gets services that run as the calling
 * user. It then reads the configuration and the inputs. The token is requested only when the renew
 * input is true, and before the other outputs are set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Aldevel.DynamicsPlugins.Communication;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.Utilities;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Aldevel.DynamicsPlugins.UsageAnalytics
{
  [ExcludeFromCodeCoverage]
  public class StatelessEntityInfoToPageViewPlugin : AbstractPlugin
  {
    public void Execute(IServiceProvider p_ServiceProvider, ISearchTokenRetriever p_SearchTokenRetriever,
      IEntityConfigurationHandler p_EntityConfigurationHandler)
    {
      Precondition.NotNull(p_ServiceProvider, () => () => p_ServiceProvider);
      Precondition.NotNull(p_SearchTokenRetriever, () => () => p_SearchTokenRetriever);
      Precondition.NotNull(p_EntityConfigurationHandler, () => () => p_EntityConfigurationHandler);

      var context = (IPluginExecutionContext) p_ServiceProvider.GetService(typeof (IPluginExecutionContext));
      var serviceFactory = (IOrganizationServiceFactory) p_ServiceProvider.GetService(typeof (IOrganizationServiceFactory));
      // The service runs as the calling user, so the configuration and systemuser reads use that
      // user's privileges.
      var service = serviceFactory.CreateOrganizationService(context.UserId);
      var tracingService = (ITracingService) p_ServiceProvider.GetService(typeof (ITracingService));
      Execute(() =>
      {
        var configuration = p_EntityConfigurationHandler.RetrieveConfiguration(service, tracingService);

        var entityTypeName = GetStringInputParameter(context, EntityInfoToPageViewPlugin.ENTITY_TYPE_NAME_INPUT_PARAMETER_NAME);
        var entityId = GetStringInputParameter(context, EntityInfoToPageViewPlugin.ENTITY_ID_INPUT_PARAMETER_NAME);
        // When renew is false, no token request is made and the token output is left unset.
        if (GetBoolInputParameter(context, EntityInfoToPageViewPlugin.RENEW_TOKEN_INPUT_PARAMETER_NAME))
        {
          context.OutputParameters[EntityInfoToPageViewPlugin.SEARCH_TOKEN_OUTPUT_PARAMETER_NAME] = GetSearchToken(context, service, configuration,
                                                                   p_SearchTokenRetriever);
        }

        context.OutputParameters[EntityInfoToPageViewPlugin.PLATFORM_URL_OUTPUT_PARAMETER_NAME] = configuration.CloudPlatformUri;
        context.OutputParameters[EntityInfoToPageViewPlugin.USAGE_ANALYTICS_URL_OUTPUT_PARAMETER_NAME] = configuration.UsageAnalyticsUri;
        context.OutputParameters[EntityInfoToPageViewPlugin.CONTENT_ID_QUERY_STRING_VALUE_OUTPUT_PARAMETER_NAME] = GetContentIdValue(entityTypeName, entityId);
        context.OutputParameters[EntityInfoToPageViewPlugin.CONTENT_TYPE_OUTPUT_PARAMETER_NAME] = entityTypeName;
      }, service, tracingService);
    }

    private string GetContentIdValue(string p_EntityTypeName, string p_EntityId)
    {
      // For example, type account and id "{3F2504E0-4F89-11D3-9A0C-0305E82C3301}" give
      // "?etn=account&pagetype=entityrecord&id=3f2504e0-4f89-11d3-9a0c-0305e82c3301".
      return string.Format("?etn={0}&pagetype=entityrecord&id={1}", p_EntityTypeName, FormatGuidForUrl(p_EntityId));
    }

    private string GetSearchToken(IPluginExecutionContext p_Context, IOrganizationService p_Service, IEntityConfiguration p_Configuration,
      ISearchTokenRetriever p_SearchTokenRetriever)
    {
      // Only internalemailaddress is fetched, because it is the one column the token retriever
      // reads.
      var user = p_Service.Retrieve("systemuser", p_Context.UserId, new ColumnSet("internalemailaddress"));

      return p_SearchTokenRetriever.RetrieveSearchToken(user, p_Configuration);
    }

    private string FormatGuidForUrl(string p_Guid)
    {
      // Normalizes any form new Guid accepts (braces, no hyphens, upper case) to the lowercase
      // hyphenated "D" form. A non-GUID string throws here, after any token request has already
      // been made.
      return new Guid(p_Guid).ToString("D");
    }
  }
}
