/*
 * Calls the host's token endpoint through WebSearchTokenRetriever and checks three results: the
 * returned token, a refused API key and a user without an email.
 */
using System;
using System.Net;
using Aldevel.DynamicsPlugins.Communication;
using Microsoft.Xrm.Sdk;
using Xunit;

namespace Aldevel.DynamicsPlugins.Tests
{
    public class WebSearchTokenRetrieverTests
    {
        [Fact]
        public void AsksForTheLowerCasedEmailAndFailsOnARefusedApiKeyOrAUserWithoutEmail()
        {
            var user = new Entity("systemuser") { ["internalemailaddress"] = "MixedCase@Example.COM" };
            var configuration = new Configuration.Configuration
            {
                ApiKey = Platform.API_KEY,
                OrganizationId = "org",
                CloudPlatformUri = Platform.EndpointPrefix
            };
            var retriever = new WebSearchTokenRetriever();

            // The expected token is computed from the lower-cased address, so the mixed-case email
            // must be lower-cased before the request is sent.
            Assert.Equal(Host.TokenEndpoint.ComputeToken("org", "mixedcase@example.com"), retriever.RetrieveSearchToken(user, configuration));

            configuration.ApiKey = "wrong-key";
            // An HTTP 401 response comes out as a WebException that carries the response.
            var refused = Assert.Throws<WebException>(() => retriever.RetrieveSearchToken(user, configuration));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse) refused.Response).StatusCode);
            // A user with no internalemailaddress attribute fails with InvalidOperationException,
            // not with a web error.
            Assert.Throws<InvalidOperationException>(() => retriever.RetrieveSearchToken(new Entity("systemuser"), configuration));
        }
    }
}
