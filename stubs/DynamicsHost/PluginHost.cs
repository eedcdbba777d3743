// Stand-in for the Dynamics 365 platform: calls a plug-in the way the platform does.
using System;
using System.ComponentModel.Design;
using System.Linq;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.Host
{
    /// <summary>
    /// Calls the plug-ins of the assembly as the current user, against one organization.
    /// </summary>
    public class PluginHost
    {
        public InMemoryOrganization Organization { get; private set; }
        public Guid UserId { get; private set; }

        /// <summary>
        /// Creates the organization and its one systemuser record, the current user.
        /// </summary>
        public PluginHost(string p_UserEmail)
        {
            Organization = new InMemoryOrganization();
            UserId = Organization.Create(new Entity("systemuser") { ["internalemailaddress"] = p_UserEmail });
        }

        /// <summary>
        /// Creates the IPlugin class of the plug-in assembly that has this name or full name.
        /// </summary>
        public static IPlugin CreatePlugin(string p_ClassName)
        {
            var type = typeof(AbstractPlugin).Assembly.GetTypes().FirstOrDefault(t =>
                typeof(IPlugin).IsAssignableFrom(t) && (t.Name == p_ClassName || t.FullName == p_ClassName));
            if (type == null)
            {
                throw new ArgumentException(string.Format("No plug-in class is named \"{0}\".", p_ClassName));
            }

            return (IPlugin) Activator.CreateInstance(type);
        }

        /// <summary>
        /// Executes the plug-in with these input parameters and returns its output parameters.
        /// </summary>
        public ParameterCollection Execute(IPlugin p_Plugin, ParameterCollection p_InputParameters)
        {
            var context = new RemoteExecutionContext { UserId = UserId, InitiatingUserId = UserId };
            context.InputParameters.AddRange(p_InputParameters);

            var services = new ServiceContainer();
            services.AddService(typeof(IPluginExecutionContext), context);
            services.AddService(typeof(IOrganizationServiceFactory), Organization);
            services.AddService(typeof(ITracingService), new ConsoleTracingService());

            p_Plugin.Execute(services);
            return context.OutputParameters;
        }
    }
}
