using System;
using System.Net;
using System.Net.Sockets;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.Host;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Xunit;

// Tests swap Console.Error to read the trace, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aldevel.DynamicsPlugins.Tests
{
    /// <summary>
    /// Runs the plug-ins on the host stand-in, with one token endpoint on a free loopback port.
    /// </summary>
    internal static class Platform
    {
        public const string API_KEY = "test-api-key";
        public const string ORGANIZATION_ID = "myorg";
        public const string USER_EMAIL = "Jane.Doe@Example.com";

        public static readonly string EndpointPrefix = StartEndpoint();

        /// <summary>
        /// The token that the endpoint gives to the current user: the request names the user by the
        /// lower-cased e-mail address.
        /// </summary>
        public static readonly string ExpectedToken = TokenEndpoint.ComputeToken(ORGANIZATION_ID, "jane.doe@example.com");

        /// <summary>
        /// A new organization whose configuration points at the token endpoint.
        /// </summary>
        public static PluginHost Configured()
        {
            var host = new PluginHost(USER_EMAIL);
            Run(host, new CreateOrUpdateConfigurationPlugin(),
                "PlatformUrl", EndpointPrefix, "ApiKey", API_KEY, "OrganizationId", ORGANIZATION_ID);
            return host;
        }

        /// <summary>
        /// Executes the plug-in with the input parameters given as name, value, name, value...
        /// </summary>
        public static ParameterCollection Run(PluginHost p_Host, IPlugin p_Plugin, params object[] p_NamesAndValues)
        {
            var inputs = new ParameterCollection();
            for (var i = 0; i < p_NamesAndValues.Length; i += 2)
            {
                inputs[(string) p_NamesAndValues[i]] = p_NamesAndValues[i + 1];
            }

            return p_Host.Execute(p_Plugin, inputs);
        }

        public static Entity Note(PluginHost p_Host, object p_Id)
        {
            return p_Host.Organization.Retrieve("annotation", new Guid((string) p_Id), new ColumnSet(true));
        }

        public static Entity ConfigurationRecord(PluginHost p_Host)
        {
            return p_Host.Organization.Retrieve("aldevel_configuration", PluginConstants.s_AldevelConfigurationGuid, new ColumnSet(true));
        }

        private static string StartEndpoint()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();

            var prefix = string.Format("http://127.0.0.1:{0}/", port);
            new TokenEndpoint(prefix, API_KEY);
            return prefix;
        }
    }
}
