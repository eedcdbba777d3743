/*
 * Adapts a System.Net WebRequest to IWebRequest: it holds the request it is given and only sends
 * it when GetResponse is called, returning the response wrapped as IWebResponse.
 */
using System.Net;
using System.Runtime.Remoting;
using Aldevel.DynamicsPlugins.Utilities;

namespace Aldevel.DynamicsPlugins.Communication
{
  /// <summary>
  /// Wraps a <see cref="WebRequest"/> into a <see cref="IWebRequest"/>
  /// </summary>
  public class WebRequestWrapper : IWebRequest
  {
    private readonly WebRequest m_WebRequest;

    public WebRequestWrapper(WebRequest p_WebRequest)
    {
      m_WebRequest = p_WebRequest;
    }

    public IWebResponse GetResponse()
    {
      return new WebResponseWrapper(m_WebRequest.GetResponse());
    }
  }
}
