using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Aldevel.DynamicsPlugins.Communication;
using Aldevel.DynamicsPlugins.Configuration;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.Search
{
  /// <summary>
  /// This plugin retrieves the service URLs for the Aldevel Cloud platform and the usage analytics endpoint.
  /// It also generates a search token based on the current user.
  /// </summary>
  /// <exclude />
  [ExcludeFromCodeCoverage]
  public class GetSearchConfigPlugin : IPlugin
  {
    /// <summary>
    /// Default .ctor
    /// </summary>
    public GetSearchConfigPlugin()
    {
      // Needed to make https calls
      ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
    }

    /// <summary>
    /// Main Execute method
    /// </summary>
    /// <param name="p_ServiceProvider"></param>
    public void Execute(IServiceProvider p_ServiceProvider)
    {
      // A new stateless plug-in is built on every call, so no request data is kept on this
      // instance, which the platform may reuse across calls.
      var plugin = new StatelessGetSearchConfigPlugin();
      // Binds the real web retriever and configuration handler; tests can pass substitutes to the
      // stateless plug-in directly.
      plugin.Execute(p_ServiceProvider, new WebSearchTokenRetriever(), new EntityConfigurationHandler());
    }
  }
}
