namespace Aldevel.DynamicsPlugins.Utilities
{
    /// <summary>
    /// A web request ready to be sent.
    /// </summary>
    public interface IWebRequest
    {
        /// <summary>
        /// Sends the request and gets its response.
        /// </summary>
        /// <returns>The <see cref="IWebResponse"/> of the request.</returns>
        IWebResponse GetResponse();
    }
}
