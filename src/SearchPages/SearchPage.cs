/*
 * Carries a retrieved search page's note id, as a string, and its text content.
 */
using System.Diagnostics.CodeAnalysis;

namespace Aldevel.DynamicsPlugins.SearchPages
{
  [ExcludeFromCodeCoverage]
  public class SearchPage
  {
    public string Id { get; set; }
    public string Content { get; set; }
  }
}
