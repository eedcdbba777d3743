/*
 * Holds the input and output parameter names that SaveSearchPagePlugin reads and writes, together
 * with a custom action name; the id arrives as input "id" and is returned as output "pageId".
 */
using System.Diagnostics.CodeAnalysis;

namespace Aldevel.DynamicsPlugins.SearchPages
{
  [ExcludeFromCodeCoverage]
  public class SearchPagePluginConstants
  {
    public const string SEARCH_PAGE_CREATE_FIELD_NAME = "create";

    public const string SEARCH_PAGE_ID_FIELD_NAME = "id";

    public const string SEARCH_PAGE_OUTPUT_ID_FIELD_NAME = "pageId";

    public const string SEARCH_PAGE_CONTENT_FIELD_NAME = "content";

    public const string SEARCH_PAGE_TITLE_FIELD_NAME = "title";

    public const string SAVE_SEARCH_PAGE_ACTION_NAME = "aldevel_SaveSearchPage";
  }
}
