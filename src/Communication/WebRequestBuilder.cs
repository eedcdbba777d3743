using System;
using System.IO;
using System.Net;
using System.Text;
using Aldevel.DynamicsPlugins.Utilities;

namespace Aldevel.DynamicsPlugins.Communication
{
  /// <summary>
  /// Holds one request at a time; Initialize must be called first and starts a new request,
  /// replacing any earlier one.
  /// </summary>
  public class WebRequestBuilder : IWebRequestBuilder
  {
    private WebRequest m_WebRequest; 

    /// <summary>
    /// Add a header to this request
    /// </summary>
    /// <param name="p_HeaderName">Name of the header. Use the <see cref="HttpRequestHeader"/> for known headers</param>
    /// <param name="p_HeaderValue">Value of the header</param>
    /// <returns>The current <see cref="IWebRequestBuilder"/>.</returns>
    public IWebRequestBuilder AddHeader(string p_HeaderName, string p_HeaderValue)
    {
      // Restricted headers such as Content-Type cannot be set through this collection and throw.
      m_WebRequest.Headers[p_HeaderName] = p_HeaderValue;
      return this;
    }

    /// <summary>
    /// Adds the Json data to the request
    /// </summary>
    /// <param name="p_Json">Raw json data</param>
    /// <returns>The current <see cref="IWebRequestBuilder"/>.</returns>
    public IWebRequestBuilder AddJsonData(string p_Json)
    {
      // The body is encoded as UTF-8, so ContentLength is the byte count, not the character count;
      // "é" counts as 2.
      var data = Encoding.UTF8.GetBytes(p_Json);


      // Type and length must be set before the request stream is opened, as they cannot change
      // afterwards.
      m_WebRequest.ContentType = "application/json";
      m_WebRequest.ContentLength = data.Length;
      // Opening the stream starts sending, so call this after the method and headers are set.
      using (var stream = m_WebRequest.GetRequestStream())
      {
        stream.Write(data, 0, data.Length);
      }

      return this;
    }

    /// <summary>
    /// Builds this <see cref="WebRequestBuilder"/> and returns it as a <see cref="IWebRequest"/>
    /// </summary>
    /// <returns>A <see cref="IWebRequest"/> object which can be executed</returns>
    public IWebRequest Build()
    {
      // The wrapper shares the same request, so a later Initialize does not change a request
      // already built.
      return new WebRequestWrapper(m_WebRequest);
    }

    /// <summary>
    /// Initializes this <see cref="WebRequestBuilder"/> for with the specified <see cref="System.Uri"/>
    /// </summary>
    /// <param name="p_Url"></param>
    public IWebRequestBuilder Initialize(string p_Url)
    {
      m_WebRequest = WebRequest.Create(p_Url);
      return this;
    }

    /// <summary>
    /// Sets the HTTP method for this request. For standard methods, you should use <see cref="HttpMethods"/>
    /// </summary>
    /// <param name="p_Method"></param>
    public IWebRequestBuilder SetMethod(string p_Method)
    {
      m_WebRequest.Method = p_Method;
      return this;
    }
  }
}
