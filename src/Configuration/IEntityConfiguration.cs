namespace Aldevel.DynamicsPlugins.Configuration
{
    /// <summary>
    /// The settings of the Aldevel integration, as stored in the configuration record.
    /// </summary>
    public interface IEntityConfiguration
    {
        /// <summary>
        /// Gets or sets the API key that authorizes the search token requests.
        /// </summary>
        string ApiKey { get; set; }

        /// <summary>
        /// Gets or sets the Aldevel organization ID.
        /// </summary>
        string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the Aldevel Cloud platform URL.
        /// </summary>
        string CloudPlatformUri { get; set; }

        /// <summary>
        /// Gets or sets the usage analytics URL.
        /// </summary>
        string UsageAnalyticsUri { get; set; }

        /// <summary>
        /// Gets or sets the ID of the default search page note.
        /// </summary>
        string DefaultSearchPageId { get; set; }
    }
}
