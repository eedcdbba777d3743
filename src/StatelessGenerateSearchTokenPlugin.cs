using System;
using Aldevel.DynamicsPlugins.Communication;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.SearchPages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Aldevel.DynamicsPlugins
{
    /// <summary>
    /// Defines the stateless part of a plugin that calls the Aldevel search token endpoint and retrieves a token valid for the current user.
    /// </summary>
    /// <seealso cref="AbstractPlugin" />
    public class StatelessGenerateSearchTokenPlugin : AbstractPlugin
    {
        /// <summary>
        /// Executes the specified p_ServiceProvider.
        /// Adds the output parameters containing the platform URL, usage analytics URL and the Aldevel search token.
        /// Also adds the search page content if a search page ID is a given input parameter.
        /// </summary>
        /// <param name="p_ServiceProvider">The p_ServiceProvider.</param>
        /// <param name="p_SearchTokenRetriever">The search token retriever.</param>
        /// <param name="p_EntityConfigurationHandler">The entity configuration handler.</param>
        /// <param name="p_SearchPageRepository">The search page repository.</param>
        public void Execute(IServiceProvider p_ServiceProvider,
            ISearchTokenRetriever p_SearchTokenRetriever,
            IEntityConfigurationHandler p_EntityConfigurationHandler,
            ISearchPageRepository p_SearchPageRepository)
        {
            // These services are resolved outside the exception wrapper, so a failure here is not
            // traced or rewrapped by it.
            var context = (IPluginExecutionContext)p_ServiceProvider.GetService(typeof(IPluginExecutionContext));
            var serviceFactory = (IOrganizationServiceFactory)p_ServiceProvider.GetService(typeof(IOrganizationServiceFactory));
            // Passing null asks the factory for a service running as the system user rather than
            // the calling user, so the configuration and user records are read with those rights.
            var service = serviceFactory.CreateOrganizationService(null);
            var tracingService = (ITracingService)p_ServiceProvider.GetService(typeof(ITracingService));
            Execute(() =>
            {
                tracingService.Trace("Entering execute method.");

                var configuration = p_EntityConfigurationHandler.RetrieveConfiguration(service, tracingService);

                // Both addresses are written before the search page and token are fetched, but a
                // later failure still aborts the whole call through the wrapper.
                context.OutputParameters[GenerateSearchTokenPlugin.ALDEVEL_PLATFORM_URL_ATTRIBUTE_NAME] = configuration.CloudPlatformUri;
                context.OutputParameters[GenerateSearchTokenPlugin.ALDEVEL_USAGE_ANALYTICS_URL_ATTRIBUTE_NAME] = configuration.UsageAnalyticsUri;

                // The page is fetched before the token, so a missing or failing search page stops
                // execution and no token is requested.
                var searchPage = GetSearchPage(context, configuration, service, tracingService, p_SearchPageRepository);
                context.OutputParameters[GenerateSearchTokenPlugin.ALDEVEL_SEARCH_PAGE_CONTENT_ATTRIBUTE_NAME] = searchPage.Content;

                try
                {
                    context.OutputParameters[GenerateSearchTokenPlugin.ALDEVEL_SEARCH_TOKEN_ATTRIBUTE_NAME] = GetSearchToken(context, service, configuration, p_SearchTokenRetriever);
                }
                catch (Exception ex)
                {
                    // The format arguments are out of order on purpose: {0} is the message, {1}
                    // the type and {2} the stack trace.
                    tracingService.Trace("An error occurred while retrieving Aldevel search token. Error of type: {1}, message: {0}, stacktrace: {2}",
                        ex.Message, ex.GetType(), ex.StackTrace);
                    // Rethrown so the wrapper in AbstractPlugin rewraps it; this trace adds the
                    // type and stack trace, which the wrapper does not log.
                    throw;
                }
            }, service, tracingService);
        }

        private string GetSearchToken(IPluginExecutionContext p_Context, IOrganizationService p_Service, IEntityConfiguration p_Configuration, ISearchTokenRetriever p_SearchTokenRetriever)
        {
            // Only the internal e-mail address column is loaded; the retriever receives this
            // partial user record.
            var currentUser = p_Service.Retrieve("systemuser", p_Context.UserId, new ColumnSet("internalemailaddress"));
            return p_SearchTokenRetriever.RetrieveSearchToken(currentUser, p_Configuration);
        }

        private SearchPage GetSearchPage(IPluginExecutionContext p_Context, IEntityConfiguration p_Configuration, IOrganizationService p_Service,
            ITracingService p_TracingService, ISearchPageRepository p_SearchPageRepository)
        {
            string id;
            // The return value is ignored: when no page ID is given, id stays null and that null
            // is passed to the repository.
            TryGetStringInputParameter(p_Context, GenerateSearchTokenPlugin.ALDEVEL_SEARCH_PAGE_ID_ATTRIBUTE_NAME, out id);
            try
            {
                // The configuration is passed as a factory returning the object already loaded, so
                // the repository does not read it again.
                return p_SearchPageRepository.Get(id, () => p_Configuration, p_Service);
            }
            catch (Exception ex)
            {
                p_TracingService.Trace("An error occured while retrieving Aldevel search page. Error of type: {1}, message: {0}, stacktrace: {2}",
                    ex.Message, ex.GetType(), ex.StackTrace);
                throw;
            }
        }
    }
}
