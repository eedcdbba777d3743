// Stand-in for the Dynamics 365 platform's tracing service: writes the trace to standard error.
using System;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.Host
{
    /// <summary>
    /// Writes each formatted trace line to standard error.
    /// </summary>
    public class ConsoleTracingService : ITracingService
    {
        public void Trace(string p_Format, params object[] p_Args)
        {
            Console.Error.WriteLine(p_Args.Length == 0 ? p_Format : string.Format(p_Format, p_Args));
        }
    }
}
