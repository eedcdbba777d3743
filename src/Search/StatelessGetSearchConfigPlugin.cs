/*
 * Fills the action's output parameters with the cloud platform URL, the usage analytics URL and a
 * search token for the calling user. Execute gets the context, an organization service and tracing
 * from the service provider, then runs its body through the base class Execute. The configuration
 * is read first and both URLs are written before the token is requested. The token step loads the
 * caller's e-mail and hands it to the injected ISearchTokenRetriever.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Aldevel.DynamicsPlugins.Communication;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Aldevel.DynamicsPlugins.Configuration;

namespace Aldevel.DynamicsPlugins.Search
{
  [ExcludeFromCodeCoverage]
  public class StatelessGetSearchConfigPlugin : AbstractPlugin
  {
    /// <summary>
    /// Main Execute method
    /// </summary>
    /// <param name="p_ServiceProvider"></param>
    /// <param name="p_SearchTokenRetriever">A <code>ISearchTokenRetriever</code> that will be used to retrieve the token</param>
    public void Execute(IServiceProvider p_ServiceProvider, ISearchTokenRetriever p_SearchTokenRetriever,
      IEntityConfigurationHandler p_EntityConfigurationHandler)
    {
      var context = (IPluginExecutionContext) p_ServiceProvider.GetService(typeof (IPluginExecutionContext));
      var serviceFactory = (IOrganizationServiceFactory) p_ServiceProvider.GetService(typeof (IOrganizationServiceFactory));
      // A null user id makes the organization service run in system context, so the configuration
      // and systemuser reads do not depend on the caller's own privileges.
      var service = serviceFactory.CreateOrganizationService(null);
      var tracingService = (ITracingService) p_ServiceProvider.GetService(typeof (ITracingService));

      Execute(() =>
      {
        tracingService.Trace("Entering execute method.");
        var configuration = p_EntityConfigurationHandler.RetrieveConfiguration(service, tracingService);

        context.OutputParameters["platformUrl"] = configuration.CloudPlatformUri;
        context.OutputParameters["usageAnalyticsUrl"] = configuration.UsageAnalyticsUri;

        try
        {
          context.OutputParameters["searchToken"] = GetSearchToken(context, service, configuration,
                                                                   p_SearchTokenRetriever);
        }
        catch (Exception ex)
        {
          // The format arguments are ordered message, type, stack trace to match {0}, {1}, {2};
          // after tracing, the exception is rethrown unchanged so the action still fails.
          tracingService.Trace(
            "An error occurred while retrieving Aldevel search token. Error of type: {1}, message: {0}, stacktrace: {2}", ex.Message,
            ex.GetType(),
            ex.StackTrace);
          throw;
        }
      }, service, tracingService);
    }

    private string GetSearchToken(IPluginExecutionContext p_Context, IOrganizationService p_Service, IEntityConfiguration p_Configuration,
      ISearchTokenRetriever p_SearchTokenRetriever)
    {
      // Only internalemailaddress is fetched, because it is the one column the token retriever
      // reads from the user; the record is the context's UserId even though the service itself
      // runs as system.
      var user = p_Service.Retrieve("systemuser", p_Context.UserId, new ColumnSet("internalemailaddress"));

      return p_SearchTokenRetriever.RetrieveSearchToken(user, p_Configuration);
    }
  }
}
