/*
 * Creates or updates a search page stored as a plain-text note attached to the fixed configuration
 * record, and returns the note id in the pageId output. The create input picks the path: when it
 * is missing or false, an existing note is updated, using the id input or else the configuration's
 * default page id. When it is true, a new note is created and titled from the title input. Both
 * paths build the same note from the content input.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.DynamicsHelpers;
using Aldevel.DynamicsPlugins.Utilities;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.SearchPages
{
  [ExcludeFromCodeCoverage]
  public class SaveSearchPagePlugin : AbstractPlugin, IPlugin
  {
    /// <summary>
    /// Main Execute method
    /// </summary>
    /// <param name="p_ServiceProvider"></param>
    public void Execute(IServiceProvider p_ServiceProvider)
    {
      Execute(p_ServiceProvider, new EntityConfigurationHandler());
    }

    /// <summary>
    /// Main Execute method
    /// </summary>
    /// <param name="p_ServiceProvider"></param>
    public void Execute(IServiceProvider p_ServiceProvider, IEntityConfigurationHandler p_ConfigurationHandler)
    {
      Precondition.NotNull(p_ServiceProvider, () => () => p_ServiceProvider);
      Precondition.NotNull(p_ConfigurationHandler, () => () => p_ConfigurationHandler);

      var context = (IPluginExecutionContext) p_ServiceProvider.GetService(typeof (IPluginExecutionContext));
      var serviceFactory = (IOrganizationServiceFactory) p_ServiceProvider.GetService(typeof (IOrganizationServiceFactory));
      // The service runs as the calling user, so the create or update is checked against that
      // user's privileges.
      var service = serviceFactory.CreateOrganizationService(context.UserId);
      var tracingService = (ITracingService) p_ServiceProvider.GetService(typeof (ITracingService));

      Execute(() =>
      {
        var content = GetStringInputParameter(context, SearchPagePluginConstants.SEARCH_PAGE_CONTENT_FIELD_NAME);
        var title = GetStringInputParameter(context, SearchPagePluginConstants.SEARCH_PAGE_TITLE_FIELD_NAME);
        // Update is the default: with no create input the default false gives update = true, and
        // only an explicit create of true makes a new note.
        var update = !GetBoolInputParameterOrDefault(context, SearchPagePluginConstants.SEARCH_PAGE_CREATE_FIELD_NAME, false);

        var entity = CreateSearchPageEntity(content);
        Guid resultId;

        if (update)
        {
          Guid idAttribute;

          if (!TryGetGuidInputParameter(context, SearchPagePluginConstants.SEARCH_PAGE_ID_FIELD_NAME, out idAttribute))
          {
            // With no id input, the configuration's DefaultSearchPageId is parsed; new Guid throws
            // when that value is null or not a GUID string.
            idAttribute = new Guid(p_ConfigurationHandler.RetrieveConfiguration(service, tracingService).DefaultSearchPageId);
          }

          // Setting the entity id is what tells Update which existing note to change.
          entity.Id = idAttribute;
          resultId = idAttribute;

          tracingService.Trace(@"Updating search page ""{0}"".", idAttribute);

          service.Update(entity);
        }
        else
        {
          tracingService.Trace("Creating search page");

          // The title is written to the file name only on create, so an update sends no file name
          // and leaves the existing one in place.
          entity.Attributes[NotesConstants.ATTACHMENT_FILE_NAME_FIELD_NAME] = title;
          resultId = service.Create(entity);
        }

        context.OutputParameters[SearchPagePluginConstants.SEARCH_PAGE_OUTPUT_ID_FIELD_NAME] = resultId.ToString();
      }, service, tracingService);
    }

    private Entity CreateSearchPageEntity(string p_PageContent)
    {
      // Both paths attach the note, by object type code and object id, to the configuration record
      // with s_AldevelConfigurationGuid; SearchPageRepository checks this link before it returns a
      // page.
      return new Entity(NotesConstants.ANNOTATION_LOGICAL_NAME)
      {
        Attributes =
        {
          {NotesConstants.ATTACHMENT_OBJECT_TYPE_CODE_FIELD_NAME, PluginConstants.ALDEVEL_CONFIGURATION_ENTITY_NAME},
          {
            NotesConstants.ATTACHMENT_OBJECT_ID_FIELD_NAME,
            new EntityReference(PluginConstants.ALDEVEL_CONFIGURATION_ENTITY_NAME, PluginConstants.s_AldevelConfigurationGuid)
        },
        {NotesConstants.ATTACHMENT_MIME_TYPE_FIELD_NAME, "text/plain"},
        {NotesConstants.DOCUMENT_BODY_FIELD_NAME, p_PageContent}
      }
      };
    }
  }
}
