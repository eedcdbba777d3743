/*
 * Tests the configuration classes directly, without a plug-in: the address defaults and trailing
 * slash of EntityConfiguration, and the create-on-read and partial update of
 * EntityConfigurationHandler against a fresh in-memory organization.
 */
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.Host;
using Microsoft.Xrm.Sdk;
using Xunit;

namespace Aldevel.DynamicsPlugins.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void EntityConfigurationFallsBackToTheBuiltInAddressesAndEndsThePlatformUrlWithASlash()
        {
            // An empty platform URL and a missing usage analytics attribute both give the built-in
            // addresses.
            var empty = new EntityConfiguration(new Entity("aldevel_configuration") { ["aldevel_configurationplatformurl"] = "" });
            var stored = new EntityConfiguration(new Entity("aldevel_configuration")
            {
                ["aldevel_configurationplatformurl"] = "http://platform/api",
                ["aldevel_configurationusageanalyticsurl"] = "http://analytics/api"
            });

            Assert.Equal("https://platform.cloud.aldevel.com/", empty.CloudPlatformUri);
            Assert.Equal("https://usageanalytics.aldevel.com/", empty.UsageAnalyticsUri);
            // A slash is appended to the stored platform URL, while the stored analytics URL is
            // returned unchanged, without one.
            Assert.Equal("http://platform/api/", stored.CloudPlatformUri);
            Assert.Equal("http://analytics/api", stored.UsageAnalyticsUri);
        }

        [Fact]
        public void HandlerCreatesAMissingRecordAndUpdatesOnlyTheSettingsGiven()
        {
            var organization = new PluginHost(Platform.USER_EMAIL).Organization;
            var tracing = new ConsoleTracingService();

            // The organization has no configuration record yet; reading still succeeds, giving no
            // API key and the default platform URL.
            var created = new EntityConfigurationHandler().RetrieveConfiguration(organization, tracing);
            new EntityConfigurationHandler().UpdateConfiguration(organization, tracing, new Configuration.Configuration { ApiKey = "key", OrganizationId = "org" });
            // The empty ApiKey leaves "key" in place, so an empty string counts as not given,
            // while the new OrganizationId replaces "org".
            new EntityConfigurationHandler().UpdateConfiguration(organization, tracing, new Configuration.Configuration { OrganizationId = "other", ApiKey = "" });
            var updated = new EntityConfigurationHandler().RetrieveConfiguration(organization, tracing);

            Assert.Null(created.ApiKey);
            Assert.Equal("https://platform.cloud.aldevel.com/", created.CloudPlatformUri);
            Assert.Equal("key", updated.ApiKey);
            Assert.Equal("other", updated.OrganizationId);
            // DefaultSearchPageId was never given, so it stays null after both updates.
            Assert.Null(updated.DefaultSearchPageId);
        }
    }
}
