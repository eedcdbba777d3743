/*
 * Checks, through real plug-in classes on a configured in-memory host, that input-parameter faults
 * and other failures reach the caller as InvalidPluginExecutionException with the cause kept as
 * the inner exception. It also checks that the failure message is written to the trace, and that a
 * page id that is not a GUID falls back to the configured default page.
 */
using System;
using System.IO;
using Aldevel.DynamicsPlugins.Exceptions;
using Aldevel.DynamicsPlugins.SearchPages;
using Aldevel.DynamicsPlugins.UsageAnalytics;
using Microsoft.Xrm.Sdk;
using Xunit;

namespace Aldevel.DynamicsPlugins.Tests
{
    public class AbstractPluginTests
    {
        [Fact]
        public void InputParameterFaultsAreWrappedWithTheirCause()
        {
            var host = Platform.Configured();

            // The content parameter is left out, so the cause is MissingInputParameterException
            // and the message names the parameter in quotes.
            var missing = Fail(() => Platform.Run(host, new SaveSearchPagePlugin(), "create", "true", "title", "A"));
            // Content is given as the integer 5 where text is expected, which is reported as a
            // wrong type.
            var wrongType = Fail(() => Platform.Run(host, new SaveSearchPagePlugin(), "create", "true", "title", "A", "content", 5));
            // The entityId is a valid GUID string here, so only renewToken ("maybe", not a
            // boolean) can fail; its FormatException sits inside the
            // WrongTypeInputParameterException.
            var badFormat = Fail(() => Platform.Run(host, new EntityInfoToPageViewPlugin(),
                "entityTypeName", "account", "entityId", Guid.Empty.ToString(), "renewToken", "maybe"));

            Assert.IsType<MissingInputParameterException>(missing.InnerException);
            Assert.Contains("\"content\"", missing.Message);
            Assert.IsType<WrongTypeInputParameterException>(wrongType.InnerException);
            Assert.IsType<WrongTypeInputParameterException>(badFormat.InnerException);
            Assert.IsType<FormatException>(badFormat.InnerException.InnerException);
        }

        [Fact]
        public void AnyFailureInTheJobIsTracedAndWrapped()
        {
            var host = Platform.Configured();
            // ConsoleTracingService writes to Console.Error, so redirecting that stream to a
            // StringWriter captures the trace, and the finally block restores the real stream for
            // later tests.
            var trace = new StringWriter();
            var standardError = Console.Error;
            Console.SetError(trace);
            InvalidPluginExecutionException failure;
            try
            {
                // Unlike the bad renewToken above, a bad entityId gives the FormatException itself
                // as the inner exception, with no WrongTypeInputParameterException between them.
                failure = Fail(() => Platform.Run(host, new EntityInfoToPageViewPlugin(),
                    "entityTypeName", "account", "entityId", "not-a-guid", "renewToken", "false"));
            }
            finally
            {
                Console.SetError(standardError);
            }

            Assert.IsType<FormatException>(failure.InnerException);
            Assert.Contains(failure.InnerException.Message, failure.Message);
            Assert.Contains(failure.Message, trace.ToString());
        }

        [Fact]
        public void AGuidThatCannotBeParsedFallsBackToTheDefaultPage()
        {
            var host = Platform.Configured();
            var pageId = Platform.Run(host, new SaveSearchPagePlugin(), "create", "true", "title", "A", "content", "old")["pageId"];
            // Makes the page just created the default, so the fallback below has a known target.
            Platform.Run(host, new Configuration.CreateOrUpdateConfigurationPlugin(), "DefaultSearchPageId", pageId);

            // No create flag is given and the id cannot be parsed, so the save lands on the
            // default page instead of creating a note.
            var savedId = Platform.Run(host, new SaveSearchPagePlugin(), "id", "not-a-guid", "title", "A", "content", "new")["pageId"];

            Assert.Equal(pageId, savedId);
            Assert.Equal("new", Platform.Note(host, pageId)["documentbody"]);
        }

        /// <summary>
        /// Assert.Throws requires exactly this exception type, so a derived exception would fail
        /// the test.
        /// </summary>
        private static InvalidPluginExecutionException Fail(Action p_Action)
        {
            return Assert.Throws<InvalidPluginExecutionException>(p_Action);
        }
    }
}
