/*
 * Holds one user identity in the token request, as a dictionary whose name and provider keys
 * become JSON properties; WebSearchTokenRetriever fills it with the lower-cased e-mail and a
 * provider name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Aldevel.DynamicsPlugins.Serialization
{
  [ExcludeFromCodeCoverage]
  public class SearchTokenUserId : Dictionary<string, object>
  {
    public const string NAME_PROPERTY_NAME = "name";
    public const string PROVIDER_PROPERTY_NAME = "provider";

    public string Name
    {
      get { return this[NAME_PROPERTY_NAME] as string; }
      set { this[NAME_PROPERTY_NAME] = value; }
    }

    public string Provider
    {
      get { return this[PROVIDER_PROPERTY_NAME] as string; }
      set { this[PROVIDER_PROPERTY_NAME] = value; }
    }
  }
}
