namespace Aldevel.DynamicsPlugins.Utilities
{
    /// <summary>
    /// Defines extensions to the <see cref="string"/> class.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Truncates the specified p_Lenght.
        /// </summary>
        /// <param name="p_Source">The p_Source.</param>
        /// <param name="p_Length">The new length to give to the string.</param>
        /// <returns>A string truncated to the given length.</returns>
        public static string Truncate(this string p_Source, int p_Length)
        {
            // A null or empty source throws, even though an empty string would not need
            // truncating.
            Precondition.NotEmpty(p_Source, () => () => p_Source);

            string returnValue = p_Source;

            if (returnValue.Length > p_Length)
            {
                // Substring throws when p_Length is negative; for example "abcdef" with length 3
                // gives "abc".
                returnValue = returnValue.Substring(0, p_Length);
            }

            return returnValue;
        }

        /// <summary>
        /// Ensures the string ends with a slash.
        /// </summary>
        /// <param name="p_String">The p_ string.</param>
        /// <returns>A string ending with a slash.</returns>
        public static string EnsureEndsWithSlash(this string p_String)
        {
            // Unlike Truncate, an empty string is allowed and becomes "/".
            Precondition.NotNull(p_String, () => () => p_String);

            var returnValue = p_String;

            if (!p_String.EndsWith("/"))
            {
                returnValue = returnValue + "/";
            }

            return returnValue;
        }
    }
}
