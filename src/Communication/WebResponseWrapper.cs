/*
 * Adapts a WebResponse to IWebResponse and passes out its body stream; the wrapper takes over the
 * response it is given and releases it when disposed.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Remoting;
using Aldevel.DynamicsPlugins.Utilities;

namespace Aldevel.DynamicsPlugins.Communication
{
  /// <summary>
  /// Wraps a <see cref="WebResponse"/> into a <see cref="IWebResponse"/>
  /// </summary>
  public class WebResponseWrapper : IWebResponse, IDisposable
  {
    private readonly WebResponse m_WebResponse;

    public WebResponseWrapper(WebResponse p_WebResponse)
    {
      m_WebResponse = p_WebResponse;
    }

    public void Dispose()
    {
      // Disposing the wrapper disposes the underlying response, so a using block around the
      // wrapper also frees the response and its stream.
      m_WebResponse.Dispose();
    }

    public Stream GetResponseStream()
    {
      return m_WebResponse.GetResponseStream();
    }
  }
}
