/*
 * Tests three helpers: AldevelUriBuilder path joining and query encoding, Precondition argument
 * checks that report the failing parameter's name, and the Truncate and EnsureEndsWithSlash string
 * extensions.
 */
using System;
using Aldevel.DynamicsPlugins.Utilities;
using Aldevel.DynamicsPlugins.Utilities.Uri;
using Xunit;

namespace Aldevel.DynamicsPlugins.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void UriBuilderJoinsPathsWithOneSlashAndAppendsQueryParameters()
        {
            var root = new AldevelUriBuilder("http://host/");
            // The spaces around the segment are trimmed and the extra slashes collapse into one,
            // so the expected URI reads "host/rest/search/token" with no trailing slash.
            root.AppendToPath(" /rest/search/token/ ");
            // The value is trimmed, and the space inside it is encoded as %20.
            root.AddQueryParameter("organizationId", " my org ");
            root.AddQueryParameter("a", "b");
            // Reserved characters are percent-encoded: & becomes %26, = becomes %3D, + becomes
            // %2B, the space becomes %20 and # becomes %23.
            root.AddQueryParameter("q", "R&D=1+2 #3");
            // The base path "api" is kept, and "rest" is added after a single slash.
            var withPath = new AldevelUriBuilder("http://host/api");
            withPath.AppendToPath("rest");

            Assert.Equal("http://host/rest/search/token?organizationId=my%20org&a=b&q=R%26D%3D1%2B2%20%233", root.Uri);
            Assert.Equal("http://host/api/rest", withPath.Uri);
        }

        [Fact]
        public void PreconditionsNameTheParameterThatFails()
        {
            object p_Missing = null;
            var p_Empty = "";

            // The nested lambda returns an expression over the captured local, so ParamName takes
            // the variable's own name.
            var isNull = Assert.Throws<ArgumentNullException>(() => Precondition.NotNull(p_Missing, () => () => p_Missing));
            var isEmpty = Assert.Throws<ArgumentException>(() => Precondition.NotEmpty(p_Empty, () => () => p_Empty));
            // The string overload takes an explicit name, and null gives ArgumentNullException,
            // not the ArgumentException that an empty string gives.
            var nullString = Assert.Throws<ArgumentNullException>(() => Precondition.NotEmpty((string) null, "p_Named"));

            Assert.Equal("p_Missing", isNull.ParamName);
            Assert.Equal("p_Empty", isEmpty.ParamName);
            Assert.Equal("p_Named", nullString.ParamName);
        }

        [Fact]
        public void TruncateCutsLongStringsAndEnsureEndsWithSlashAddsOneSlash()
        {
            Assert.Equal("abc", "abcdef".Truncate(3));
            Assert.Equal("ab", "ab".Truncate(3));
            // An empty string is refused, even though it is shorter than the limit.
            Assert.Throws<ArgumentException>(() => "".Truncate(3));
            Assert.Equal("http://a/", "http://a".EnsureEndsWithSlash());
            Assert.Equal("http://a/", "http://a/".EnsureEndsWithSlash());
        }
    }
}
