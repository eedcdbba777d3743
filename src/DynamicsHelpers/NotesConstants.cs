/*
 * Holds the logical name and attribute names of the Dynamics annotation (note) entity, which the
 * search page code uses to store pages as notes attached to the configuration record.
 */
using System.Diagnostics.CodeAnalysis;

namespace Aldevel.DynamicsPlugins.DynamicsHelpers
{
  [ExcludeFromCodeCoverage]
  public class NotesConstants
  {
    public const string ANNOTATION_LOGICAL_NAME = "annotation";
    public const string ATTACHMENT_FILE_NAME_FIELD_NAME = "filename";
    public const string ATTACHMENT_OBJECT_TYPE_CODE_FIELD_NAME = "objecttypecode";
    public const string ATTACHMENT_OBJECT_ID_FIELD_NAME = "objectid";
    public const string ATTACHMENT_MIME_TYPE_FIELD_NAME = "mimetype";
    public const string DOCUMENT_BODY_FIELD_NAME = "documentbody";
  }
}
