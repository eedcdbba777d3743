/*
 * Holds the deserialized token response; Token reads the token entry, returning null when it is
 * not a string and throwing KeyNotFoundException when the key is absent.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Aldevel.DynamicsPlugins.Serialization
{
  [ExcludeFromCodeCoverage]
  public class SearchTokenResponse : Dictionary<string, object>
  {
    public const string TOKEN_PROPERTY_NAME = "token";

    public string Token
    {
      get { return this[TOKEN_PROPERTY_NAME] as string; }
    }
  }
}
