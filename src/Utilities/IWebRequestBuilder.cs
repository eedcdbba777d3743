namespace Aldevel.DynamicsPlugins.Utilities
{
    /// <summary>
    /// Builds a web request step by step.
    /// </summary>
    public interface IWebRequestBuilder
    {
        /// <summary>
        /// Starts a new request to the specified URL.
        /// </summary>
        /// <param name="p_Url">The URL of the request.</param>
        /// <returns>The current <see cref="IWebRequestBuilder"/>.</returns>
        IWebRequestBuilder Initialize(string p_Url);

        /// <summary>
        /// Sets the HTTP method of the request.
        /// </summary>
        /// <param name="p_Method">The HTTP method.</param>
        /// <returns>The current <see cref="IWebRequestBuilder"/>.</returns>
        IWebRequestBuilder SetMethod(string p_Method);

        /// <summary>
        /// Adds a header to the request.
        /// </summary>
        /// <param name="p_HeaderName">Name of the header.</param>
        /// <param name="p_HeaderValue">Value of the header.</param>
        /// <returns>The current <see cref="IWebRequestBuilder"/>.</returns>
        IWebRequestBuilder AddHeader(string p_HeaderName, string p_HeaderValue);

        /// <summary>
        /// Adds JSON data as the body of the request.
        /// </summary>
        /// <param name="p_Json">Raw JSON data.</param>
        /// <returns>The current <see cref="IWebRequestBuilder"/>.</returns>
        IWebRequestBuilder AddJsonData(string p_Json);

        /// <summary>
        /// Builds the request.
        /// </summary>
        /// <returns>A <see cref="IWebRequest"/> which can be executed.</returns>
        IWebRequest Build();
    }
}
