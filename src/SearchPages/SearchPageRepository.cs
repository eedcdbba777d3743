/*
 * Loads a search page note by id and falls back to the configuration's default page id when no id
 * is given. Any note not attached to the configuration record is refused. The configuration comes
 * in as a callback, so it is read only when the id is blank.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.DynamicsHelpers;
using Aldevel.DynamicsPlugins.Exceptions;
using Aldevel.DynamicsPlugins.Utilities;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Aldevel.DynamicsPlugins.SearchPages
{
  [ExcludeFromCodeCoverage]
  public class SearchPageRepository : ISearchPageRepository
  {
    public SearchPage Get(string p_SearchPageId, Func<IEntityConfiguration> p_GetConfiguration, IOrganizationService p_Service)
    {
      // Null, empty and whitespace-only ids all count as missing; for example, " " uses
      // DefaultSearchPageId.
      var searchPageId = string.IsNullOrWhiteSpace(p_SearchPageId) ? p_GetConfiguration.Invoke().DefaultSearchPageId : p_SearchPageId;
      Guid searchPageGuid;

      // A malformed GUID string, or a null default id, is rethrown as
      // InvalidFormatInputParameterException with the original exception kept as its inner
      // exception.
      try
      {
        searchPageGuid = new Guid(searchPageId);
      }
      catch (Exception ex)
      {
        throw new InvalidFormatInputParameterException(string.Format("Invalid search page attachment ID: {0}", searchPageId), ex);
      }

      var columnSet = new ColumnSet(NotesConstants.DOCUMENT_BODY_FIELD_NAME, NotesConstants.ATTACHMENT_OBJECT_ID_FIELD_NAME);

      var searchPage = p_Service.Retrieve(NotesConstants.ANNOTATION_LOGICAL_NAME, searchPageGuid, columnSet);
      // An id that points at any other note is reported with the same message as a malformed id.
      if (!IsAttachedToConfiguration(searchPage))
      {
        throw new InvalidFormatInputParameterException(string.Format("Invalid search page attachment ID: {0}", searchPageId));
      }

      return new SearchPage
      {
        Id = searchPageGuid.ToString(),
        Content = searchPage.GetAttributeValue<string>(NotesConstants.DOCUMENT_BODY_FIELD_NAME),
      };
    }

    private static bool IsAttachedToConfiguration(Entity p_Note)
    {
      var owner = p_Note.GetAttributeValue<EntityReference>(NotesConstants.ATTACHMENT_OBJECT_ID_FIELD_NAME);
      // The logical name is compared ignoring case and the id is compared exactly; a note with no
      // object id fails the check.
      return owner != null
             && string.Equals(owner.LogicalName, PluginConstants.ALDEVEL_CONFIGURATION_ENTITY_NAME, StringComparison.OrdinalIgnoreCase)
             && owner.Id == PluginConstants.s_AldevelConfigurationGuid;
    }
  }
}
