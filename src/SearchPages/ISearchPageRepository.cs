using System;
using Aldevel.DynamicsPlugins.Configuration;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.SearchPages
{
  /// <summary>
  /// Loads search pages.
  /// </summary>
  public interface ISearchPageRepository
  {
    /// <summary>
    /// Gets a search page.
    /// </summary>
    /// <param name="p_SearchPageId">The search page ID; when empty, the configuration's default page is loaded.</param>
    /// <param name="p_GetConfiguration">Gives the configuration holding the default search page ID.</param>
    /// <param name="p_Service">The Dynamics 365 service.</param>
    /// <returns>The search page.</returns>
    SearchPage Get(string p_SearchPageId, Func<IEntityConfiguration> p_GetConfiguration, IOrganizationService p_Service);
  }
}
