/*
 * Models the token request body as a dictionary, so the JSON serializer writes its userIds and
 * usertype keys as property names; the typed properties only read and write those entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Aldevel.DynamicsPlugins.Serialization
{
  [ExcludeFromCodeCoverage]
  public class SearchTokenRequestContent : Dictionary<string, object>
  {
    public const string USER_IDS_PROPERTY_NAME = "userIds";
    public const string USER_TYPE_PROPERTY_NAME = "usertype";

    public IEnumerable<SearchTokenUserId> UserIdentities
    {
      // Reading a key that was never set throws KeyNotFoundException from the dictionary indexer;
      // a value of another type reads as null.
      get { return this[USER_IDS_PROPERTY_NAME] as IEnumerable<SearchTokenUserId>; }
      set { this[USER_IDS_PROPERTY_NAME] = value; }
    }

    public string UserType
    {
      get { return this[USER_TYPE_PROPERTY_NAME] as string; }
      set { this[USER_TYPE_PROPERTY_NAME] = value; }
    }
  }
}
