/*
 * Reads, creates and updates the single configuration record, which is always addressed by the
 * fixed id s_AldevelConfigurationGuid. TryRetrieveConfiguration caches the loaded record in
 * m_EntityConfiguration, which RetrieveConfiguration returns. Both RetrieveConfiguration and
 * UpdateConfiguration create the record when retrieval reports failure. Updates send a sparse
 * entity holding the name plus only the non-empty settings.
 */
using Aldevel.DynamicsPlugins.Utilities;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using System;
using System.Linq.Expressions;

namespace Aldevel.DynamicsPlugins.Configuration
{
    public class EntityConfigurationHandler : IEntityConfigurationHandler
    {
        public const string CONFIGURATION_DEFAULT_NAME = "Aldevel Configuration";

        /// <summary>
        /// Column set used for retrieval; the name field is written by updates but is not read back
        /// here.
        /// </summary>
        private static readonly string[] s_AldevelConfigurationColumns =
        {
            ConfigurationConstants.PLATFORM_URL_CONFIGURATION_FIELD_NAME,
            ConfigurationConstants.USAGE_ANALYTICS_URL_CONFIGURATION_FIELD_NAME,
            ConfigurationConstants.ORGANIZATION_ID_CONFIGURATION_FIELD_NAME,
            ConfigurationConstants.API_KEY_CONFIGURATION_FIELD_NAME,
            ConfigurationConstants.SEARCH_PAGE_ATTACHMENT_ID_CONFIGURATION_FIELD_NAME
        };

        /// <summary>
        /// Set only by a successful retrieve and never cleared, so once it is filled, a later
        /// failed retrieve leaves it in place and still returns true.
        /// </summary>
        private IEntityConfiguration m_EntityConfiguration;

        public void CreateConfiguration(IOrganizationService p_Service)
        {
            Precondition.NotNull(p_Service, () => () => p_Service);

            // Created with the fixed id and no attributes; the settings are filled in by a later
            // update.
            var entity = new Entity(PluginConstants.ALDEVEL_CONFIGURATION_ENTITY_NAME) {Id = PluginConstants.s_AldevelConfigurationGuid, Attributes = new AttributeCollection()};

            p_Service.Create(entity);
        }

        public void UpdateConfiguration(IOrganizationService p_Service, ITracingService p_TracingService,
            IEntityConfiguration p_Configuration)
        {
            Precondition.NotNull(p_Service, () => () => p_Service);
            Precondition.NotNull(p_TracingService, () => () => p_TracingService);

            // Ensures the record exists before Update, which needs an existing record with this
            // id.
            if (!TryRetrieveConfiguration(p_Service, p_TracingService)) CreateConfiguration(p_Service);

            var entity = new Entity(PluginConstants.ALDEVEL_CONFIGURATION_ENTITY_NAME) {Id = PluginConstants.s_AldevelConfigurationGuid};

            entity[ConfigurationConstants.NAME_CONFIGURATION_FIELD_NAME] = CONFIGURATION_DEFAULT_NAME;

            // Null or empty settings are left out of the entity, so Update keeps whatever the
            // record already stores for them; for example, a configuration with only ApiKey set
            // changes just the name and the API key.
            if (!string.IsNullOrEmpty(p_Configuration.CloudPlatformUri))
                entity[ConfigurationConstants.PLATFORM_URL_CONFIGURATION_FIELD_NAME] = p_Configuration.CloudPlatformUri;

            if (!string.IsNullOrEmpty(p_Configuration.UsageAnalyticsUri))
                entity[ConfigurationConstants.USAGE_ANALYTICS_URL_CONFIGURATION_FIELD_NAME] = p_Configuration.UsageAnalyticsUri;

            if (!string.IsNullOrEmpty(p_Configuration.OrganizationId))
                entity[ConfigurationConstants.ORGANIZATION_ID_CONFIGURATION_FIELD_NAME] = p_Configuration.OrganizationId;

            if (!string.IsNullOrEmpty(p_Configuration.ApiKey))
                entity[ConfigurationConstants.API_KEY_CONFIGURATION_FIELD_NAME] = p_Configuration.ApiKey;

            if (!string.IsNullOrEmpty(p_Configuration.DefaultSearchPageId))
                entity[ConfigurationConstants.SEARCH_PAGE_ATTACHMENT_ID_CONFIGURATION_FIELD_NAME] = p_Configuration.DefaultSearchPageId;

            p_Service.Update(entity);
        }

        public IEntityConfiguration RetrieveConfiguration(IOrganizationService p_Service,
            ITracingService p_TracingService)
        {
            if (!TryRetrieveConfiguration(p_Service, p_TracingService))
            {
                CreateConfiguration(p_Service);
                // The result of this second attempt is ignored; if it also fails,
                // m_EntityConfiguration stays as it was and the method can return null.
                TryRetrieveConfiguration(p_Service, p_TracingService);
            }

            return m_EntityConfiguration;
        }

        public bool TryRetrieveConfiguration(IOrganizationService p_Service, ITracingService p_TracingService)
        {
            Precondition.NotNull(p_Service, () => () => p_Service);
            Precondition.NotNull(p_TracingService, () => () => p_TracingService);

            Entity entity = null;

            try
            {
                entity = p_Service.Retrieve(PluginConstants.ALDEVEL_CONFIGURATION_ENTITY_NAME, PluginConstants.s_AldevelConfigurationGuid,
                    new ColumnSet(s_AldevelConfigurationColumns));
            }
            catch (Exception exception)
            {
                // Any exception from Retrieve, such as a missing record, is only traced, leaving
                // entity null so the method reports failure instead of throwing.
                p_TracingService.Trace(
                    "TryRetrieveConfiguration: Unable to retrieve the Aldevel configuration: {0}", exception.Message);
            }

            if (entity != null) m_EntityConfiguration = new EntityConfiguration(entity);

            return m_EntityConfiguration != null;
        }
    }
}
