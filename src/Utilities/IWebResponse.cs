using System;
using System.IO;

namespace Aldevel.DynamicsPlugins.Utilities
{
    /// <summary>
    /// The response to a web request; disposing it closes the connection.
    /// </summary>
    public interface IWebResponse : IDisposable
    {
        /// <summary>
        /// Gets the stream holding the body of the response.
        /// </summary>
        /// <returns>The response body stream.</returns>
        Stream GetResponseStream();
    }
}
