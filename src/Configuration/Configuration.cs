using System.Diagnostics.CodeAnalysis;

namespace Aldevel.DynamicsPlugins.Configuration
{
  //In order not to verify the properties that we won't use in the plugin
  [ExcludeFromCodeCoverage]
  public class Configuration : IEntityConfiguration
  {
    /// <summary>
    /// Always reports as published, so callers never treat this configuration as a draft.
    /// </summary>
    public bool HasBeenPublished()
    {
      return true;
    }

    public string ApiKey { get; set; }
    public string OrganizationId { get; set; }
    public string CloudPlatformUri { get; set; }
    public string UsageAnalyticsUri { get; set; }
    /// <summary>
    /// Must hold a GUID string; it is parsed when no page id is supplied.
    /// </summary>
    public string DefaultSearchPageId { get; set; }
  }
}
