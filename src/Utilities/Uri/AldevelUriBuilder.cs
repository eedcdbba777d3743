using System;

namespace Aldevel.DynamicsPlugins.Utilities.Uri
{
    /// <summary>
    /// Simple wrapper on the regular URI builder, adapting some behaviors.
    /// </summary>
    public class AldevelUriBuilder
    {
        #region fields
        private const char SLASH = '/';
        private const string EQUAL = "=";
        private const char FIRST_QUERY_PARAM_PREFIX = '?';
        private const string OTHER_QUERY_PARAM_PREFIX = "&";
        private readonly UriBuilder m_UriBuilder;
        #endregion

        /// <summary>
        /// Gets the URI string.
        /// </summary>
        /// <value>
        /// The URI.
        /// </value>
        public string Uri
        {
            get
            {
                // AbsoluteUri gives the escaped form, and an explicit default port is left out.
                return m_UriBuilder.Uri.AbsoluteUri;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AldevelUriBuilder"/> class.
        /// </summary>
        /// <param name="p_Uri">The URI string.</param>
        public AldevelUriBuilder(string p_Uri)
        {
            Precondition.NotEmpty(p_Uri, () => () => p_Uri);

            // UriBuilder throws UriFormatException for text it cannot parse; a string with no
            // scheme is taken as an http host.
            m_UriBuilder = new UriBuilder(p_Uri);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AldevelUriBuilder"/> class.
        /// </summary>
        /// <param name="p_Uri">The URI.</param>
        public AldevelUriBuilder(System.Uri p_Uri)
        {
            Precondition.NotNull(p_Uri, () => () => p_Uri);

            m_UriBuilder = new UriBuilder(p_Uri);
        }

        /// <summary>
        /// Appends a relative path at the end of the path in the URI.
        /// </summary>
        /// <param name="p_RelativePath">The relative path.</param>
        public void AppendToPath(string p_RelativePath)
        {
            Precondition.NotEmpty(p_RelativePath, () => () => p_RelativePath);

            // Surrounding whitespace and then all leading and trailing slashes are removed, so
            // "/rest/search/token/" appends as "rest/search/token".
            var relativePath = p_RelativePath.Trim();
            relativePath = relativePath.Trim(SLASH);

            // Exactly one slash joins the two parts; for example path "/" plus "rest/x" gives
            // "/rest/x", and "/api" gives "/api/rest/x".
            if (!m_UriBuilder.Path.EndsWith(SLASH.ToString()))
                relativePath = SLASH + relativePath;

            m_UriBuilder.Path += relativePath;
        }

        /// <summary>
        /// Adds the query parameter at the end of the existing Query string.
        /// </summary>
        /// <param name="p_ParameterName">Name of the parameter.</param>
        /// <param name="p_ParameterValue">The parameter value.</param>
        public void AddQueryParameter(string p_ParameterName, string p_ParameterValue)
        {
            Precondition.NotEmpty(p_ParameterName, () => () => p_ParameterName);
            // An empty value is allowed and produces "name=".
            Precondition.NotNull(p_ParameterValue, () => () => p_ParameterValue);

            string newQuery;
            string currentQuery = m_UriBuilder.Query;
            var parameterName = p_ParameterName.Trim();
            var parameterValue = p_ParameterValue.Trim();

            // UriBuilder.Query returns the string with its leading "?", which is removed before
            // appending, because on this framework the setter adds its own "?".
            if (string.IsNullOrEmpty(currentQuery))
                newQuery = ConfigureQueryParameter(parameterName, parameterValue);
            else
                newQuery = currentQuery.TrimStart(FIRST_QUERY_PARAM_PREFIX)
                    + OTHER_QUERY_PARAM_PREFIX
                    + ConfigureQueryParameter(parameterName, parameterValue);

            // Existing parameters are kept and never replaced, so adding the same name twice
            // produces a duplicate key.
            m_UriBuilder.Query = newQuery;
        }

        /// <summary>
        /// Configures the query parameter using URL encoding and an equal as a separator.
        /// </summary>
        /// <param name="p_ParameterName">Name of the parameter.</param>
        /// <param name="p_ParameterValue">The parameter value.</param>
        /// <returns>The converted p_ParameterName and p_ParameterValue with an simple equal between them.</returns>
        private string ConfigureQueryParameter(string p_ParameterName, string p_ParameterValue)
        {
            // Each part is percent-encoded, so "&", "=", "+", "#" and spaces stay inside it;
            // for example "R&D team" gives "R%26D%20team".
            return System.Uri.EscapeDataString(p_ParameterName)
                + EQUAL
                + System.Uri.EscapeDataString(p_ParameterValue);
        }
    }
}
