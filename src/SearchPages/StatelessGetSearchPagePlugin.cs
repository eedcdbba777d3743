/*
 * Returns a search page's content and id through the content and id outputs. It reads the optional
 * pageId input and leaves the lookup to ISearchPageRepository. The configuration is passed as a
 * lambda, so it is retrieved only when the repository needs the default page id.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Xrm.Sdk;
using Aldevel.DynamicsPlugins.Configuration;

namespace Aldevel.DynamicsPlugins.SearchPages
{
  [ExcludeFromCodeCoverage]
  public class StatelessGetSearchPagePlugin : AbstractPlugin
  {
    public void Execute(IServiceProvider p_ServiceProvider, ISearchPageRepository p_SearchPageRepository,
      IEntityConfigurationHandler p_EntityConfigurationHandler)
    {
      var context = (IPluginExecutionContext) p_ServiceProvider.GetService(typeof (IPluginExecutionContext));
      var serviceFactory = (IOrganizationServiceFactory) p_ServiceProvider.GetService(typeof (IOrganizationServiceFactory));
      // A null user id runs the service in system context, so reading the note and the
      // configuration does not depend on the caller's privileges.
      var service = serviceFactory.CreateOrganizationService(null);
      var tracingService = (ITracingService) p_ServiceProvider.GetService(typeof (ITracingService));

      Execute(() =>
      {
        tracingService.Trace("Entering execute method.");

        string searchPageId;
        // The return value is not checked, because the repository treats a null, empty or
        // whitespace id as a request for the default page.
        TryGetStringInputParameter(context, "pageId", out searchPageId);

        try
        {
          var searchPage = p_SearchPageRepository.Get(searchPageId, () => p_EntityConfigurationHandler.RetrieveConfiguration(service, tracingService), service);

          context.OutputParameters["content"] = searchPage.Content;
          context.OutputParameters[GetSearchPagePlugin.PAGE_ID_OUTPUT_PARAMETER] = searchPage.Id;
        }
        catch (Exception ex)
        {
          // Failures from the lookup are traced with their message, type and stack trace, then
          // rethrown unchanged.
          tracingService.Trace(
            "An error occurred while retrieving Aldevel search page. Error of type: {1}, message: {0}, stacktrace: {2}", ex.Message,
            ex.GetType(),
            ex.StackTrace);
          throw;
        }
      }, service, tracingService);
    }
  }
}
