/*
 * Checks that SearchPageRepository.Get refuses a note id whose note is attached to some other
 * record, and an id that is not a GUID. It builds a PluginHost organization and creates two real
 * annotation records in it, so the refusals cannot come from a missing note. The configuration is
 * passed as a factory delegate.
 */
using System;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.Exceptions;
using Aldevel.DynamicsPlugins.Host;
using Aldevel.DynamicsPlugins.SearchPages;
using Microsoft.Xrm.Sdk;
using Xunit;

namespace Aldevel.DynamicsPlugins.Tests
{
    public class SearchPageRepositoryTests
    {
        [Fact]
        public void RefusesANoteOfAnotherRecordAndAnIdThatIsNotAGuid()
        {
            var organization = new PluginHost(Platform.USER_EMAIL).Organization;
            var account = Guid.NewGuid();
            // This note is attached to an account, not to a configuration record.
            var otherNote = organization.Create(new Entity("annotation")
            {
                ["objectid"] = new EntityReference("account", account),
                ["documentbody"] = "secret"
            });
            // This note has the configuration entity type, but its id is the account's GUID, so
            // only the type matches.
            var otherConfiguration = organization.Create(new Entity("annotation")
            {
                ["objectid"] = new EntityReference("aldevel_configuration", account),
                ["documentbody"] = "secret"
            });
            Func<IEntityConfiguration> configuration = () => new Configuration.Configuration { DefaultSearchPageId = "default" };

            var repository = new SearchPageRepository();
            Assert.Throws<InvalidFormatInputParameterException>(() => repository.Get(otherNote.ToString(), configuration, organization));
            Assert.Throws<InvalidFormatInputParameterException>(() => repository.Get(otherConfiguration.ToString(), configuration, organization));
            // A single space cannot parse as a GUID.
            var notAGuid = Assert.Throws<InvalidFormatInputParameterException>(() => repository.Get(" ", configuration, organization));
            Assert.Contains("default", notAGuid.Message);
        }
    }
}
