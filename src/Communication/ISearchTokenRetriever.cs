using Aldevel.DynamicsPlugins.Configuration;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.Communication
{
  /// <summary>
  /// Retrieves a search token restricted to one user.
  /// </summary>
  public interface ISearchTokenRetriever
  {
    /// <summary>
    /// Retrieves a search token restricted to the <code>p_User</code>
    /// </summary>
    /// <param name="p_User">The <code>SystemUser</code> who will be restricted into the search token</param>
    /// <param name="p_Configuration">The configuration holding the API key, platform URL and organization ID</param>
    /// <returns>The search token</returns>
    string RetrieveSearchToken(Entity p_User, IEntityConfiguration p_Configuration);
  }
}
