/*
 * Runs each job end to end through its IPlugin class on a PluginHost configured to use the
 * loopback token endpoint, then checks the output parameters and the records left in the in-memory
 * organization. Search pages are saved as annotation records, and their id comes back as pageId
 * and is used to read them again. Tokens are compared with Platform.ExpectedToken, the value the
 * endpoint computes for the configured organization and the current user.
 */
using System;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.Search;
using Aldevel.DynamicsPlugins.SearchPages;
using Aldevel.DynamicsPlugins.UsageAnalytics;
using Microsoft.Xrm.Sdk;
using Xunit;

namespace Aldevel.DynamicsPlugins.Tests
{
    /// <summary>
    /// One test a job, each through its IPlugin class as the platform calls it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void CreateOrUpdateConfigurationStoresTheSettingsAndKeepsThoseNotGiven()
        {
            var host = Platform.Configured();
            // Only ApiKey is given, so the organization id and platform URL set by Configured must
            // survive, as the asserts below check.
            Platform.Run(host, new CreateOrUpdateConfigurationPlugin(), "ApiKey", "new-key");

            var record = Platform.ConfigurationRecord(host);
            Assert.Equal("new-key", record["aldevel_configurationapikey"]);
            Assert.Equal(Platform.ORGANIZATION_ID, record["aldevel_configurationorganizationid"]);
            Assert.Equal(Platform.EndpointPrefix, record["aldevel_configurationplatformurl"]);
            Assert.Equal("Aldevel Configuration", record["aldevel_name"]);
        }

        [Fact]
        public void SaveSearchPageCreatesANoteOnTheConfigurationThenUpdatesItById()
        {
            var host = Platform.Configured();
            // With create set, a new note is made; its objectid points at the fixed configuration
            // record's GUID.
            var pageId = Platform.Run(host, new SaveSearchPagePlugin(), "create", "true", "title", "Main", "content", "<div/>")["pageId"];

            var note = Platform.Note(host, pageId);
            Assert.Equal("Main", note["filename"]);
            Assert.Equal("<div/>", note["documentbody"]);
            Assert.Equal(PluginConstants.s_AldevelConfigurationGuid, note.GetAttributeValue<EntityReference>("objectid").Id);

            // Updating by id replaces the content, but the new title is not applied: the filename
            // stays "Main".
            var updatedId = Platform.Run(host, new SaveSearchPagePlugin(), "id", pageId, "title", "Ignored", "content", "<p/>")["pageId"];

            Assert.Equal(pageId, updatedId);
            Assert.Equal("<p/>", Platform.Note(host, pageId)["documentbody"]);
            Assert.Equal("Main", Platform.Note(host, pageId)["filename"]);
        }

        [Fact]
        public void GetSearchPageReturnsTheNamedPageOrTheDefaultOne()
        {
            var host = Platform.Configured();
            var first = Platform.Run(host, new SaveSearchPagePlugin(), "create", "true", "title", "A", "content", "first")["pageId"];
            var second = Platform.Run(host, new SaveSearchPagePlugin(), "create", "true", "title", "B", "content", "second")["pageId"];
            // Makes the second page the default, so the call without pageId below must return it
            // and not the first.
            Platform.Run(host, new CreateOrUpdateConfigurationPlugin(), "DefaultSearchPageId", second);

            var named = Platform.Run(host, new GetSearchPagePlugin(), "pageId", first);
            var byDefault = Platform.Run(host, new GetSearchPagePlugin());

            Assert.Equal("first", named["content"]);
            Assert.Equal(first, named["id"]);
            Assert.Equal("second", byDefault["content"]);
            Assert.Equal(second, byDefault["id"]);
        }

        [Fact]
        public void GetSearchConfigReturnsTheAddressesAndTheUsersToken()
        {
            // Configured never sets a usage analytics URL, so the built-in address is expected
            // next to the stored platform URL.
            var outputs = Platform.Run(Platform.Configured(), new GetSearchConfigPlugin());

            Assert.Equal(Platform.EndpointPrefix, outputs["platformUrl"]);
            Assert.Equal("https://usageanalytics.aldevel.com/", outputs["usageAnalyticsUrl"]);
            Assert.Equal(Platform.ExpectedToken, outputs["searchToken"]);
        }

        [Fact]
        public void GenerateSearchTokenReturnsTheAddressesThePageAndTheToken()
        {
            var host = Platform.Configured();
            var pageId = Platform.Run(host, new SaveSearchPagePlugin(), "create", "true", "title", "A", "content", "page")["pageId"];

            var outputs = Platform.Run(host, new GenerateSearchTokenPlugin(), "pageId", pageId);

            Assert.Equal(Platform.EndpointPrefix, outputs["platformUrl"]);
            Assert.Equal("https://usageanalytics.aldevel.com/", outputs["usageAnalyticsUrl"]);
            Assert.Equal("page", outputs["content"]);
            Assert.Equal(Platform.ExpectedToken, outputs["searchToken"]);
        }

        [Fact]
        public void EntityInfoToPageViewDescribesTheRecordAndRenewsTheTokenOnlyOnRequest()
        {
            var host = Platform.Configured();

            // The two calls give the same GUID in braced upper-case and bare 32-digit forms, and
            // renewToken as the string "true" and the boolean false. Both GUIDs become the same
            // lower-case hyphenated value in the query string, 6F9619FF... becoming
            // 6f9619ff-8b86-d011-b42d-00c04fc964ff.
            var renewed = Platform.Run(host, new EntityInfoToPageViewPlugin(),
                "entityTypeName", "account", "entityId", "{6F9619FF-8B86-D011-B42D-00C04FC964FF}", "renewToken", "true");
            var notRenewed = Platform.Run(host, new EntityInfoToPageViewPlugin(),
                "entityTypeName", "account", "entityId", "6F9619FF8B86D011B42D00C04FC964FF", "renewToken", false);

            Assert.Equal("?etn=account&pagetype=entityrecord&id=6f9619ff-8b86-d011-b42d-00c04fc964ff", renewed["contentIdQueryStringValue"]);
            Assert.Equal("account", renewed["contentType"]);
            Assert.Equal(Platform.EndpointPrefix, renewed["platformUrl"]);
            Assert.Equal("https://usageanalytics.aldevel.com/", renewed["usageAnalyticsUrl"]);
            Assert.Equal(Platform.ExpectedToken, renewed["searchToken"]);
            Assert.Equal(renewed["contentIdQueryStringValue"], notRenewed["contentIdQueryStringValue"]);
            // Without a renewal request, no searchToken output is set at all, not even an empty
            // one.
            Assert.False(notRenewed.ContainsKey("searchToken"));
        }

        [Fact]
        public void ConfigurationPluginForwardsExecuteToThePluginItWraps()
        {
            // A bare host with no configuration record, so the stored organization id can only
            // come from the wrapped call.
            var host = new Host.PluginHost(Platform.USER_EMAIL);

            Platform.Run(host, new Wrapper(new ConfigurationPlugin(new CreateOrUpdateConfigurationPlugin(), true)), "OrganizationId", "wrapped");

            Assert.Equal("wrapped", Platform.ConfigurationRecord(host)["aldevel_configurationorganizationid"]);
        }

        /// <summary>
        /// Gives PluginHost.Execute an IPlugin whose Execute only forwards the service provider to
        /// the wrapped ConfigurationPlugin.
        /// </summary>
        private class Wrapper : IPlugin
        {
            private readonly ConfigurationPlugin m_Plugin;

            public Wrapper(ConfigurationPlugin p_Plugin)
            {
                m_Plugin = p_Plugin;
            }

            public void Execute(IServiceProvider p_ServiceProvider)
            {
                m_Plugin.Execute(p_ServiceProvider);
            }
        }
    }
}
