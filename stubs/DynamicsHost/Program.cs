// Stand-in for the Dynamics 365 platform: a console program that runs the plug-ins line by line.
using System;
using System.Linq;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.Host
{
    /// <summary>
    /// Arguments: the token endpoint's URL prefix, the API key it accepts and the current user's
    /// e-mail address. Each line of standard input is "&lt;plug-in class name&gt; name=value ...".
    /// </summary>
    public static class Program
    {
        public static int Main(string[] p_Args)
        {
            if (p_Args.Length != 3)
            {
                Console.Error.WriteLine("usage: DynamicsHost.exe <token endpoint URL prefix> <API key> <user e-mail>");
                return 2;
            }

            using (new TokenEndpoint(p_Args[0], p_Args[1]))
            {
                var host = new PluginHost(p_Args[2]);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0)
                    {
                        continue;
                    }

                    try
                    {
                        var inputs = new ParameterCollection();
                        foreach (var pair in words.Skip(1).Select(w => w.Split(new[] { '=' }, 2)))
                        {
                            inputs[pair[0]] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "";
                        }

                        foreach (var output in host.Execute(PluginHost.CreatePlugin(words[0]), inputs))
                        {
                            Console.WriteLine("{0}={1}", output.Key, output.Value);
                        }
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine("error: " + exception.Message);
                    }
                }
            }

            return 0;
        }
    }
}
