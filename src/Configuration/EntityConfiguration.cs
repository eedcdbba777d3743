/*
 * Exposes the five settings of a stored configuration record as string properties, reading each
 * attribute from the entity only on first access through a Lazy. Any setter swaps in a Lazy
 * holding the given value, so a property that has been set no longer looks at the entity. The two
 * URL getters fall back to constant defaults when the attribute is null or empty.
 */
using Aldevel.DynamicsPlugins.Utilities;
using Microsoft.Xrm.Sdk;
using System;
using System.Linq.Expressions;

namespace Aldevel.DynamicsPlugins.Configuration
{
    public class EntityConfiguration : IEntityConfiguration
    {
        private readonly Entity m_ConfigurationEntity;
        private Lazy<string> m_ApiKey;
        private Lazy<string> m_OrganizationId;
        private Lazy<string> m_SearchPageAttachmentId;
        private Lazy<string> m_CloudPlatformUri;
        private Lazy<string> m_UsageAnalyticsUri;

        public EntityConfiguration(Entity p_ConfigurationEntity)
        {
            Precondition.NotNull(p_ConfigurationEntity, () => () => p_ConfigurationEntity);

            // These lambdas read m_ConfigurationEntity when first evaluated, not now, so assigning
            // the field at the end of the constructor is enough; a missing attribute yields null.
            m_ApiKey = new Lazy<string>(() =>
                m_ConfigurationEntity.GetAttributeValue<string>(ConfigurationConstants.API_KEY_CONFIGURATION_FIELD_NAME));

            m_OrganizationId = new Lazy<string>(() =>
                m_ConfigurationEntity.GetAttributeValue<string>(ConfigurationConstants.ORGANIZATION_ID_CONFIGURATION_FIELD_NAME));

            m_SearchPageAttachmentId = new Lazy<string>(() =>
                m_ConfigurationEntity.GetAttributeValue<string>(ConfigurationConstants.SEARCH_PAGE_ATTACHMENT_ID_CONFIGURATION_FIELD_NAME));

            m_CloudPlatformUri = new Lazy<string>(GetPlatformUri);
            m_UsageAnalyticsUri = new Lazy<string>(GetUsageAnalyticsUri);

            m_ConfigurationEntity = p_ConfigurationEntity;
        }

        public string ApiKey
        {
            get { return m_ApiKey.Value; }
            // Replacing the Lazy rather than the entity attribute means the new value stays in
            // this object and is not written back to the record.
            set { m_ApiKey = new Lazy<string>(() => value); }
        }

        public string OrganizationId
        {
            get { return m_OrganizationId.Value; }
            set { m_OrganizationId = new Lazy<string>(() => value); }
        }

        public string DefaultSearchPageId
        {
            get { return m_SearchPageAttachmentId.Value; }
            set { m_SearchPageAttachmentId = new Lazy<string>(() => value); }
        }

        public string CloudPlatformUri
        {
            get { return m_CloudPlatformUri.Value; }
            set { m_CloudPlatformUri = new Lazy<string>(() => value); }
        }

        public string UsageAnalyticsUri
        {
            get { return m_UsageAnalyticsUri.Value; }
            set { m_UsageAnalyticsUri = new Lazy<string>(() => value); }
        }

        private string GetPlatformUri()
        {
            var platformUri = m_ConfigurationEntity.GetAttributeValue<string>(ConfigurationConstants.PLATFORM_URL_CONFIGURATION_FIELD_NAME);

            // Example: an attribute that is absent or "" gives DEFAULT_PLATFORM_URL, and any other
            // value is passed through EnsureEndsWithSlash.
            if (string.IsNullOrEmpty(platformUri))
            {
                return ConfigurationConstants.DEFAULT_PLATFORM_URL;
            }
            else
            {
                return platformUri.EnsureEndsWithSlash();
            }
        }

        private string GetUsageAnalyticsUri()
        {
            var usageAnalyticsUri =
                m_ConfigurationEntity.GetAttributeValue<string>(ConfigurationConstants.USAGE_ANALYTICS_URL_CONFIGURATION_FIELD_NAME);

            if (string.IsNullOrEmpty(usageAnalyticsUri))
            {
                return ConfigurationConstants.DEFAULT_ANALYTICS_URL;
            }
            else
            {
                // Unlike the platform URL, a stored analytics URL is returned unchanged, with no
                // trailing-slash handling.
                return usageAnalyticsUri;
            }
        }
    }
}
