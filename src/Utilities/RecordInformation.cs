using System;

namespace Aldevel.DynamicsPlugins.Utilities
{
    /// <summary>
    /// Simple class containing relevent information about a Dynamic record.
    /// </summary>
    public class RecordInformation
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Gets or sets the logical name.
        /// </summary>
        public string LogicalName { get; set; }
    }
}
