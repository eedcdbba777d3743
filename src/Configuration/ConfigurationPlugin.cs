/*
 * Wraps another IPlugin together with a flag marking whether the run is an initial configuration.
 * Execute checks the service provider and then forwards the call to the wrapped plugin.
 */
using Aldevel.DynamicsPlugins.Utilities;
using Microsoft.Xrm.Sdk;
using System;
using System.Linq.Expressions;

namespace Aldevel.DynamicsPlugins.Configuration
{
    public class ConfigurationPlugin
    {
        private readonly IPlugin m_Plugin;

        public bool IsInitialConfiguration { get; private set; }

        public ConfigurationPlugin(IPlugin p_Plugin, bool p_IsInitialConfiguration)
        {
            Precondition.NotNull(p_Plugin, () => () => p_Plugin);

            m_Plugin = p_Plugin;
            // The flag is only stored and exposed here; nothing in this class reads it.
            IsInitialConfiguration = p_IsInitialConfiguration;
        }

        public void Execute(IServiceProvider p_ServiceProvider)
        {
            Precondition.NotNull(p_ServiceProvider, () => () => p_ServiceProvider);

            m_Plugin.Execute(p_ServiceProvider);
        }
    }
}
