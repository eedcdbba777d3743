using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Aldevel.DynamicsPlugins.Configuration;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.SearchPages
{
  /// <summary>
  /// This plugin retrieves the content of a search page.
  /// </summary>
  /// <exclude />
  [ExcludeFromCodeCoverage]
  public class GetSearchPagePlugin : IPlugin
  {
    /// <summary>
    /// Output name for the returned page id, matching the key the stateless plug-in writes.
    /// </summary>
    public const string PAGE_ID_OUTPUT_PARAMETER = "id";

    /// <summary>
    /// Default .ctor
    /// </summary>
    public GetSearchPagePlugin()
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
      // A new stateless plug-in is built per call so the platform may reuse this instance safely.
      var plugin = new StatelessGetSearchPagePlugin();
      plugin.Execute(p_ServiceProvider, new SearchPageRepository(), new EntityConfigurationHandler());
    }
  }
}
